// Stands in for the game's server: the home screen's endpoints (training exp and its use on the training character,
// the character info, the bonus lockout: its end and lifting it with gems; the top 3 of the last song comes from
// Api.Music's GetMusicRankingList). Rules and numbers in data/state/home.json.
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
		/// character takes it up to its next level's threshold (HeroLevel.csv row 2) at most, and it and the member
		/// grow as Api.Hero's AddExp and HeroMemberLevelUp tell. {memberData, isMemberLevelUp, remainTime}.</summary>
		public JsonNode GetUseExp(Form f)
		{
			JsonObject m = Member(f);
			int use = f.Int("exp");
			long remain;
			int have = TrainExpNow(m, out remain);
			if (use < 1 || use > have) throw new ApiError("not enough training exp", "30001");
			JsonObject ch = CharacterOf((int)m["memberId"], f.Int("characterId"));
			string next = Cell("HeroLevel.csv", 2, (int)ch["level"] + 2);
			AddExp(m, ch, next == "" ? use : Math.Min(use, Math.Max(0, int.Parse(next) - (int)ch["totalExp"])));
			m["trainExp"] = have - use;
			m["trainExpDt"] = NowMs() - ((long)Home["secondsPerTrainExp"] - remain) * 1000;
			bool up = HeroMemberLevelUp(m);
			return new JsonObject { ["memberData"] = MemberData(m), ["isMemberLevelUp"] = up ? 1 : 0, ["remainTime"] = remain };
		}

		/// <summary>The member's character (memberId, characterId) as it stands: level, totalExp, exp, abilities.</summary>
		public JsonNode GetMemberCharacterInfo(Form f)
		{
			return Copy(CharacterOf((int)Member(f)["memberId"], f.Int("characterId")));
		}

		/// <summary>The seconds left until the moment a state field holds (epoch ms; 0 when none or passed).</summary>
		static long SecondsLeft(JsonNode end) { return Math.Max(0, (Long(end) - NowMs() + 999) / 1000); }

		/// <summary>The seconds left of the member's bonus lockout (noBonusDt: the moment it ends). Once that has
		/// passed the lockout is over and the bonus plays are full again.</summary>
		long NoBonusLeft(JsonObject m)
		{
			if (Long(m["noBonusDt"]) != 0 && SecondsLeft(m["noBonusDt"]) == 0)
			{
				m["noBonusDt"] = 0;
				m["bonusTimes"] = (int)Home["bonusTimesMax"];
			}
			return SecondsLeft(m["noBonusDt"]);
		}

		/// <summary>Lifts the member's bonus lockout for one gem per started secondsPerUnlockGem of what is left
		/// (PayPoints). The bonus plays are full again. The member's data with usePaidPoints.</summary>
		public JsonNode CancelNoBonus(Form f)
		{
			JsonObject m = Member(f);
			long left = NoBonusLeft(m);
			if (left <= 0) throw new ApiError("no lockout", "30002");
			long per = (long)Home["secondsPerUnlockGem"];
			int usePaid = PayPoints(m, (int)((left + per - 1) / per));
			m["noBonusDt"] = 0;
			m["bonusTimes"] = (int)Home["bonusTimesMax"];
			JsonObject data = MemberData(m);
			data["usePaidPoints"] = usePaid;
			return data;
		}

		/// <summary>Takes cost gems from the member: free gems go first, then paid ones (paidPoints, the paid part of
		/// points); code 40004 when it has too few. How many paid ones it took.</summary>
		int PayPoints(JsonObject m, int cost)
		{
			int points = (int)m["points"];
			int paid = m["paidPoints"] != null ? (int)m["paidPoints"] : 0;
			if (cost < 0 || points < cost) throw new ApiError("DTIジュエルが不足しています", "40004");
			int usePaid = Math.Max(0, cost - (points - paid));
			m["points"] = points - cost;
			m["paidPoints"] = paid - usePaid;
			return usePaid;
		}
	}
}
