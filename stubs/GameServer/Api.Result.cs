// Stands in for the game's server: GetGameResult, the end of a song. A quit (isQuit=1) records nothing. A finished
// play records the score (Api.Music's SaveScore) and, while the member has bonus plays left, gives the posted exp:
// heroExp to the hero, modelNExp to each companion (modelNCharacterId, 0 for an empty slot), each character's level
// following HeroLevel.csv row 2, the member's exp growing by all of it and its level following its characters'
// levels (Api.Hero's HeroMemberLevelUp); the hero's intimacy with each companion grows by intimacyPerPlay (Parameter.csv
// row 3). Each such play uses one bonus play; the last one starts the lockout (data/state/result.json noBonusSeconds;
// Api.Home's NoBonusLeft). With none left the play gives nothing. {bonusTimes, noBonusTime, memberData, hero,
// model1..3: {level, totalExp}, isMemberLevelUp}.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		public JsonNode GetGameResult(Form f)
		{
			JsonObject m = Member(f);
			int memberId = (int)m["memberId"];
			if (f.Int("isQuit") == 1)
				return new JsonObject { ["memberData"] = MemberData(m), ["isQuit"] = 1 };
			int heroId = f.Int("heroCharacterId");
			SaveScore(memberId, f.Int("musicId"), f.Int("musicLevel"), f.Int("score"), f.Int("starCount"), heroId);
			JsonObject data = new JsonObject();
			bool bonus = NoBonusLeft(m) == 0 && (int)m["bonusTimes"] > 0;
			bool up = false;
			if (bonus)
			{
				m["bonusTimes"] = (int)m["bonusTimes"] - 1;
				if ((int)m["bonusTimes"] == 0) m["noBonusDt"] = NowMs() + (long)State["result"]["noBonusSeconds"] * 1000;
			}
			data["hero"] = GainExp(m, heroId, bonus ? f.Int("heroExp") : 0);
			for (int i = 1; i <= 3; i++)
			{
				int id = f.Int("model" + i + "CharacterId", 0);
				if (id == 0) continue;
				data["model" + i] = GainExp(m, id, bonus ? f.Int("model" + i + "Exp") : 0);
				if (bonus && id != heroId) AddIntimacy(memberId, heroId, id, int.Parse(Cell("Parameter.csv", 3, 2)));
			}
			if (bonus) up = HeroMemberLevelUp(m);
			data["bonusTimes"] = (int)m["bonusTimes"];
			data["noBonusTime"] = NoBonusLeft(m);
			data["memberData"] = MemberData(m);
			data["isMemberLevelUp"] = up ? 1 : 0;
			return data;
		}

		/// <summary>Adds exp to the member's character (its exp, totalExp and level) and to the member's exp.
		/// {level, totalExp} of the character.</summary>
		JsonObject GainExp(JsonObject m, int characterId, int exp)
		{
			JsonObject ch = CharacterOf((int)m["memberId"], characterId);
			AddExp(m, ch, exp);
			return new JsonObject { ["level"] = (int)ch["level"], ["totalExp"] = (int)ch["totalExp"] };
		}

		void AddIntimacy(int memberId, int a, int b, int add)
		{
			foreach (JsonNode e in State["intimacy"].AsArray())
				if ((int)e["memberId"] == memberId && (((int)e["character1Id"] == a && (int)e["character2Id"] == b) || ((int)e["character1Id"] == b && (int)e["character2Id"] == a)))
				{
					e["point"] = (int)e["point"] + add;
					return;
				}
			State["intimacy"].AsArray().Add(new JsonObject { ["memberId"] = memberId, ["character1Id"] = a, ["character2Id"] = b, ["point"] = add });
		}
	}
}
