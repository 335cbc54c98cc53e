// Stands in for the game's server: the characters of a member (list, training of abilities, the training
// character), the intimacy between two characters, and the items (list, use for experience, sell for CP, the
// counts a song adds). Intimacy points in data/state/intimacy.json; item counts are kept on the characters.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		static readonly string[] ItemKeys = { "scount", "mcount", "lcount", "llCount", "zcount" };

		/// <summary>The member's characters, by characterId: level, totalExp, exp (the experience left to spend),
		/// the three abilities' levels and exps, and the five item counts.</summary>
		public JsonNode GetMemberCharacter(Form f)
		{
			JsonArray list = new JsonArray();
			foreach (JsonObject c in CharactersOf((int)Member(f)["memberId"])) list.Add(Copy(c));
			return list;
		}

		JsonObject HeroCharacter(Form f)
		{
			return CharacterOf((int)Member(f)["memberId"], f.Int("characterId"));
		}

		/// <summary>The member's character of that characterId (code 10005 when the member lacks it).</summary>
		JsonObject CharacterOf(int memberId, int characterId)
		{
			foreach (JsonObject c in CharactersOf(memberId))
				if ((int)c["characterData"]["characterId"] == characterId) return c;
			throw new ApiError("character not found", "10005");
		}

		/// <summary>Spends the character's exp on its abilities (memberId, characterId, characterExp: the exp left,
		/// and skill/stamina/performance Level and Exp as the client computed them). The exp spent must be what the
		/// abilities gained; an ability's exp never goes down. The character as it now stands.</summary>
		public JsonNode GetMemberTrain(Form f)
		{
			JsonObject ch = HeroCharacter(f);
			int gained = 0;
			foreach (string a in new[] { "skill", "stamina", "performance" })
			{
				int add = f.Int(a + "Exp") - (int)ch[a + "Exp"];
				if (add < 0) throw new ApiError("ability exp cannot go down", "20001");
				gained += add;
			}
			int left = f.Int("characterExp");
			if (left < 0 || (int)ch["exp"] - left != gained) throw new ApiError("not enough exp", "20002");
			ch["exp"] = left;
			foreach (string a in new[] { "skill", "stamina", "performance" })
			{
				ch[a + "Exp"] = f.Int(a + "Exp");
				ch[a + "Level"] = f.Int(a + "Level");
			}
			return Copy(ch);
		}

		/// <summary>Makes characterId the member's training character: {trainCharacter: {characterId, characterName, level,
		/// totalExp, exp}}.</summary>
		public JsonNode GetUpdateTrainCharacter(Form f)
		{
			JsonObject ch = HeroCharacter(f);
			int id = (int)ch["characterData"]["characterId"];
			Member(f)["trainCharacterId"] = id;
			return new JsonObject { ["trainCharacter"] = new JsonObject {
				["characterId"] = id, ["characterName"] = (string)ch["characterData"]["characterName"],
				["level"] = (int)ch["level"], ["totalExp"] = (int)ch["totalExp"], ["exp"] = (int)ch["exp"] } };
		}

		/// <summary>The intimacy points between two characters of a member (in either order; 0 when none).</summary>
		public int IntimacyPoint(int memberId, int a, int b)
		{
			foreach (JsonNode e in State["intimacy"].AsArray())
				if ((int)e["memberId"] == memberId && (((int)e["character1Id"] == a && (int)e["character2Id"] == b) || ((int)e["character1Id"] == b && (int)e["character2Id"] == a)))
					return (int)e["point"];
			return 0;
		}

		JsonObject IntimacyData(JsonObject member, int a, int b)
		{
			int id = (int)member["memberId"];
			return new JsonObject
			{
				["point"] = IntimacyPoint(id, a, b),
				["character1Data"] = new JsonObject { ["characterId"] = a },
				["character2Data"] = new JsonObject { ["characterId"] = b }
			};
		}

		/// <summary>{point, character1Data, character2Data} of the pair character1Id, character2Id.</summary>
		public JsonNode GetGameIntimacyValue(Form f)
		{
			return IntimacyData(Member(f), f.Int("character1Id"), f.Int("character2Id"));
		}

		/// <summary>For each companion character1Id, character2Id, … its intimacy with heroCharacterId, as
		/// memberCharacter1IntimacyData, memberCharacter2IntimacyData, ….</summary>
		public JsonNode GetAllIntimacyValue(Form f)
		{
			JsonObject m = Member(f);
			int hero = f.Int("heroCharacterId");
			JsonObject data = new JsonObject();
			for (int i = 1; f.Has("character" + i + "Id"); i++)
				data["memberCharacter" + i + "IntimacyData"] = IntimacyData(m, hero, f.Int("character" + i + "Id"));
			return data;
		}

		/// <summary>Per character: {characterData, sCount, mCount, lCount, llCount, zCount}.</summary>
		public JsonNode GetItemList(Form f)
		{
			JsonArray list = new JsonArray();
			foreach (JsonObject c in CharactersOf((int)Member(f)["memberId"]))
				list.Add(new JsonObject
				{
					["characterData"] = Copy(c["characterData"]),
					["sCount"] = (int)c["scount"], ["mCount"] = (int)c["mcount"], ["lCount"] = (int)c["lcount"],
					["llCount"] = (int)c["llCount"], ["zCount"] = (int)c["zcount"]
				});
			return list;
		}

		/// <summary>Takes itemCount items of itemType (1-5: S, M, L, LL, Z) from the character; code 20102 when it
		/// holds fewer.</summary>
		JsonObject TakeItems(Form f, out int count, out int type)
		{
			JsonObject ch = HeroCharacter(f);
			type = f.Int("itemType");
			count = f.Int("itemCount");
			if (type < 1 || type > 5 || count < 1) throw new ApiError("bad item", "20101");
			string key = ItemKeys[type - 1];
			if ((int)ch[key] < count) throw new ApiError("アイテムが足りません。", "20102");
			ch[key] = (int)ch[key] - count;
			return ch;
		}

		/// <summary>Uses items on their character for experience (ItemExp.csv: the item's exp times the count): the
		/// character's exp and totalExp grow and its level follows HeroLevel.csv; the member's exp grows as much and
		/// its level follows the sum of its characters' levels (MemberLevel.csv row 2, never down).
		/// {memberData, isMemberLevelUp}.</summary>
		public JsonNode UseItem(Form f)
		{
			JsonObject m = Member(f);
			int count, type;
			JsonObject ch = TakeItems(f, out count, out type);
			int exp = int.Parse(Cell("ItemExp.csv", type + 1, 2)) * count;
			AddExp(m, ch, exp);
			bool up = HeroMemberLevelUp(m);
			return new JsonObject { ["memberData"] = MemberData(m), ["isMemberLevelUp"] = up ? 1 : 0 };
		}

		/// <summary>Adds exp to a character (exp, totalExp, its level following HeroLevel.csv) and to its member's exp.</summary>
		void AddExp(JsonObject m, JsonObject ch, int exp)
		{
			ch["exp"] = (int)ch["exp"] + exp;
			ch["totalExp"] = (int)ch["totalExp"] + exp;
			int level = (int)ch["level"];
			for (string t = Cell("HeroLevel.csv", 2, level + 2); t != "" && (int)ch["totalExp"] >= int.Parse(t); t = Cell("HeroLevel.csv", 2, level + 2))
				level++;
			ch["level"] = level;
			m["exp"] = (int)m["exp"] + exp;
		}

		/// <summary>Raises the member's level to what the sum of its characters' levels reaches (MemberLevel.csv row 2,
		/// never down); each level gained pays home.json's levelUpBonus (cp, points), and a level-up starts the offer of
		/// home.json's levelUpOfferSeconds (levelUpDt: the moment it ends).</summary>
		bool HeroMemberLevelUp(JsonObject m)
		{
			int heroLevels = 0;
			foreach (JsonObject c in CharactersOf((int)m["memberId"])) heroLevels += (int)c["level"];
			int level = 0;
			for (int i = 2; Cell("MemberLevel.csv", 2, i) != "" && heroLevels >= int.Parse(Cell("MemberLevel.csv", 2, i)); i++)
				level++;
			int up = level - (int)m["level"];
			if (up <= 0) return false;
			m["level"] = level;
			m["cp"] = (int)m["cp"] + up * (int)Home["levelUpBonus"]["cp"];
			m["points"] = (int)m["points"] + up * (int)Home["levelUpBonus"]["points"];
			m["levelUpDt"] = NowMs() + (long)Home["levelUpOfferSeconds"] * 1000;
			return true;
		}

		/// <summary>Sells items for CP (ItemCp.csv: the character's row, the item's column, times the count).
		/// {cp: the member's CP now}.</summary>
		public JsonNode SellItem(Form f)
		{
			JsonObject m = Member(f);
			int count, type;
			JsonObject ch = TakeItems(f, out count, out type);
			int cp = int.Parse(Cell("ItemCp.csv", (int)ch["characterData"]["characterId"] + 1, type + 1)) * count;
			m["cp"] = (int)m["cp"] + cp;
			return new JsonObject { ["cp"] = (int)m["cp"] };
		}

		/// <summary>Adds the items a song gave (characterItem "1:s,m,l,ll,z|2:…", by characterId) to the
		/// characters. The item list as it now stands.</summary>
		public JsonNode ItemUpdate(Form f)
		{
			AddItems((int)Member(f)["memberId"], f.Str("characterItem"));
			return GetItemList(f);
		}

		/// <summary>Adds items "1:s,m,l,ll,z|2:…" (by characterId; negative counts add nothing) to the member's characters.</summary>
		void AddItems(int memberId, string items)
		{
			foreach (string part in items.Split('|'))
			{
				string[] idAndCounts = part.Split(':');
				string[] counts = idAndCounts[1].Split(',');
				foreach (JsonObject c in CharactersOf(memberId))
					if ((int)c["characterData"]["characterId"] == int.Parse(idAndCounts[0]))
						for (int i = 0; i < ItemKeys.Length && i < counts.Length; i++)
							c[ItemKeys[i]] = (int)c[ItemKeys[i]] + Math.Max(0, int.Parse(counts[i]));
			}
		}
	}
}
