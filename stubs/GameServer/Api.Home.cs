// Stands in for the game's server: the home screen's endpoints (training exp and its use on the training character,
// the character info, lifting the bonus lockout with gems; the top 3 of the last song comes from Api.Music's
// GetMusicRankingList). Rules and numbers in data/state/home.json.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		JsonObject Home { get { return State["home"].AsObject(); } }

		/// <summary>A number of the state, whether it came from a file or was set in memory as an int or a long.</summary>
		static long Long(JsonNode n) { return long.Parse(n.ToJsonString()); }

		/// <summary>{exp, remainTime}: the member's training exp, one point per secondsPerTrainExp since it was last
		/// used (trainExpDt; a member who never used it counts from createDt), up to trainExpMax; remainTime is the
		/// seconds until the next point.</summary>
		public JsonNode GetTrainExp(Form f)
		{
			JsonObject m = Member(f);
			long remain;
			int exp = TrainExpNow(m, out remain);
			return new JsonObject { ["exp"] = exp, ["remainTime"] = remain };
		}

		int TrainExpNow(JsonObject m, out long remainTime)
		{
			int max = (int)Home["trainExpMax"];
			long step = (long)Home["secondsPerTrainExp"];
			long since = Long(m["trainExpDt"] ?? m["createDt"]);
			long seconds = Math.Max(0, (NowMs() - since) / 1000);
			long exp = (int)Long(m["trainExp"]) + seconds / step;
			remainTime = step - seconds % step;
			return (int)Math.Min(max, exp);
		}

		/// <summary>Spends exp (memberId, characterId, exp) of the member's training exp on that character. The
		/// character takes it up to its next level's threshold (HeroLevel.csv row 2) at most; the member's exp grows by
		/// what the character took and its level follows the sum of its heroes' levels (MemberLevel.csv row 2, never
		/// down), each level gained paying home.json's levelUpBonus. {memberData, isMemberLevelUp, remainTime}.</summary>
		public JsonNode GetUseExp(Form f)
		{
			JsonObject m = Member(f);
			int use = f.Int("exp");
			long remain;
			int have = TrainExpNow(m, out remain);
			if (use < 1 || use > have) throw new ApiError("not enough training exp", "30001");
			JsonObject ch = Character((int)Long(m["memberId"]), f.Int("characterId"));
			int total = (int)Long(ch["totalExp"]);
			int level = (int)Long(ch["level"]);
			string next = Cell("HeroLevel.csv", 2, level + 2);
			int taken = next == "" ? use : Math.Min(use, Math.Max(0, int.Parse(next) - total));
			ch["totalExp"] = total + taken;
			ch["exp"] = (int)Long(ch["exp"]) + taken;
			for (string t = Cell("HeroLevel.csv", 2, level + 2); t != "" && total + taken >= int.Parse(t); t = Cell("HeroLevel.csv", 2, level + 2))
				level++;
			ch["level"] = level;
			m["trainExp"] = have - use;
			m["trainExpDt"] = NowMs() - ((long)Home["secondsPerTrainExp"] - remain) * 1000;
			m["exp"] = (int)Long(m["exp"]) + taken;
			int heroLevels = 0;
			foreach (JsonObject c in CharactersOf((int)Long(m["memberId"]))) heroLevels += (int)Long(c["level"]);
			int memberLevel = 0;
			for (int i = 2; Cell("MemberLevel.csv", 2, i) != "" && heroLevels >= int.Parse(Cell("MemberLevel.csv", 2, i)); i++)
				memberLevel++;
			int up = Math.Max(0, memberLevel - (int)Long(m["level"]));
			if (up > 0)
			{
				m["level"] = memberLevel;
				m["cp"] = (int)Long(m["cp"]) + up * (int)Home["levelUpBonus"]["cp"];
				m["points"] = (int)Long(m["points"]) + up * (int)Home["levelUpBonus"]["points"];
			}
			return new JsonObject { ["memberData"] = MemberData(m), ["isMemberLevelUp"] = up > 0 ? 1 : 0, ["remainTime"] = remain };
		}

		/// <summary>The member's character (memberId, characterId) as it stands: level, totalExp, exp, abilities.</summary>
		public JsonNode GetMemberCharacterInfo(Form f)
		{
			return Copy(Character((int)Member(f)["memberId"], f.Int("characterId")));
		}

		JsonObject Character(int memberId, int characterId)
		{
			foreach (JsonObject c in CharactersOf(memberId))
				if ((int)Long(c["characterData"]["characterId"]) == characterId) return c;
			throw new ApiError("character not found", "10005");
		}

		/// <summary>Lifts the member's bonus lockout (noBonusTime, seconds left) for one gem per started
		/// secondsPerUnlockGem: free gems go first, then paid ones (paidPoints, the paid part of points). The bonus
		/// plays are full again. The member's data with usePaidPoints.</summary>
		public JsonNode CancelNoBonus(Form f)
		{
			JsonObject m = Member(f);
			long left = Long(m["noBonusTime"]);
			if (left <= 0) throw new ApiError("no lockout", "30002");
			long per = (long)Home["secondsPerUnlockGem"];
			int cost = (int)((left + per - 1) / per);
			int points = (int)Long(m["points"]);
			int paid = m["paidPoints"] != null ? (int)Long(m["paidPoints"]) : 0;
			if (points < cost) throw new ApiError("not enough DTI jewels", "30003");
			int usePaid = Math.Max(0, cost - (points - paid));
			m["points"] = points - cost;
			m["paidPoints"] = paid - usePaid;
			m["noBonusTime"] = 0;
			m["bonusTimes"] = (int)Home["bonusTimesMax"];
			JsonObject data = MemberData(m);
			data["usePaidPoints"] = usePaid;
			return data;
		}
	}
}
