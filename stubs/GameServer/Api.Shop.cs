// Stands in for the game's server: the shop and the capsule draw (hero shop list, gem and draw-pack credits after a
// store purchase, free draws, paying gems for a draw). The heroes on sale (ids from 3 on, as ShopController indexes
// their backgrounds) are in data/state/shop.json; the packs in the config tables GachaPack.csv (by member level) and
// PointPack.csv. The legal pages are static files (data/files/zjj.html, tds.html).
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>{memberData, storeDatas}: each hero on sale with characterData (characterId, characterName,
		/// skillName from skill.json), cp, points, level, description and isHad (1 when the member has that
		/// character).</summary>
		public JsonNode GetStoreList(Form f)
		{
			JsonObject m = Member(f);
			JsonArray skills = JsonNode.Parse(File.ReadAllText(Path.Combine(server.DataDir, "files", "configFiles", "skill.json"))).AsArray();
			JsonArray list = new JsonArray();
			foreach (JsonNode h in State["shop"]["heroes"].AsArray())
			{
				int id = (int)h["characterId"];
				string skillName = "";
				foreach (JsonNode s in skills)
					if ((int)s["ID"] == id) skillName = (string)s["skill_name"];
				bool had = CharactersOf((int)m["memberId"]).Exists(c => (int)c["characterData"]["characterId"] == id);
				list.Add(new JsonObject
				{
					["characterData"] = new JsonObject { ["characterId"] = id, ["characterName"] = (string)h["characterName"], ["skillName"] = skillName },
					["cp"] = (int)h["cp"], ["points"] = (int)h["points"], ["level"] = (int)h["level"],
					["description"] = (string)h["description"], ["isHad"] = had ? 1 : 0
				});
			}
			return new JsonObject { ["memberData"] = MemberData(m), ["storeDatas"] = list };
		}

		/// <summary>Credits a bought draw pack (gachaTimes, cp): it must be the pack of the member's level
		/// (GachaPack.csv: row = level, column 2 draws, column 3 CP). The 10-hour offer (levelUpDt) is taken.
		/// The member's data.</summary>
		public JsonNode BuyGachaTimes(Form f)
		{
			JsonObject m = Member(f);
			int level = (int)m["level"];
			if (Cell("GachaPack.csv", level, 2) != f.Str("gachaTimes") || Cell("GachaPack.csv", level, 3) != f.Str("cp"))
				throw new ApiError("no such pack", "40001");
			m["gachaTimes"] = (int)m["gachaTimes"] + f.Int("gachaTimes");
			m["cp"] = (int)m["cp"] + f.Int("cp");
			m["levelUpDt"] = 0;
			m["isRecharge"] = 1;
			return MemberData(m);
		}

		/// <summary>Credits bought gems (count: one of PointPack.csv's column 2) as paid points. The member's data.</summary>
		public JsonNode BuyDiamond(Form f)
		{
			JsonObject m = Member(f);
			int count = f.Int("count");
			bool pack = false;
			for (int row = 2; Cell("PointPack.csv", row, 2) != ""; row++)
				pack |= Cell("PointPack.csv", row, 2) == count.ToString();
			if (!pack) throw new ApiError("no such pack", "40002");
			m["points"] = (int)m["points"] + count;
			m["paidPoints"] = (m["paidPoints"] != null ? (int)m["paidPoints"] : 0) + count;
			m["isRecharge"] = 1;
			return MemberData(m);
		}

		/// <summary>Spends one free draw. The member's data (gachaTimes left).</summary>
		public JsonNode UseGachaTimes(Form f)
		{
			JsonObject m = Member(f);
			if ((int)m["gachaTimes"] < 1) throw new ApiError("no free draws", "40003");
			m["gachaTimes"] = (int)m["gachaTimes"] - 1;
			return MemberData(m);
		}

		/// <summary>Pays count gems for a draw (Api.Home's PayPoints). The member's data with usePaidPoints.</summary>
		public JsonNode CostDiamond(Form f)
		{
			JsonObject m = Member(f);
			int usePaid = PayPoints(m, f.Int("count"));
			JsonObject data = MemberData(m);
			data["usePaidPoints"] = usePaid;
			return data;
		}
	}
}
