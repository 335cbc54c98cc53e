// Stands in for the game's server: the song list and one song's info (chart, audio and picture URLs with the member's
// last/best scores per difficulty) and the ranking per song and difficulty. Songs are data/state/musics.json, their
// files data/files/music/<musicId>/; scores (the member's own and other players') are data/state/scores.json, one
// entry per player, song and level (1 Easy .. 4 Special): score is the best score, lastScore/lastStar the member's last.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		static readonly string[] Levels = { "Easy", "Normal", "Hard", "Special" };

		/// <summary>[song]: every song with the member's scores (see Song).</summary>
		public JsonNode GetMusicList(Form f)
		{
			JsonObject member = Member(f);
			JsonArray list = new JsonArray();
			foreach (JsonNode m in State["musics"].AsArray())
				list.Add(Song(m.AsObject(), (int)member["memberId"]));
			return list;
		}

		/// <summary>The song of musicId with the member's scores (see Song).</summary>
		public JsonNode GetMusicInfo(Form f)
		{
			JsonObject member = Member(f);
			return Song(MusicOf(f.Int("musicId")), (int)member["memberId"]);
		}

		/// <summary>{mmrDatas: the top `size` of the song and level by best score, mmrData: the member's own entry or null},
		/// each {memberData{memberName}, musicData{musicName}, score, ranking, characterData{characterId}}.</summary>
		public JsonNode GetMusicRankingList(Form f)
		{
			int memberId = (int)Member(f)["memberId"];
			JsonObject music = MusicOf(f.Int("musicId"));
			int level = f.Int("level");
			int size = f.Int("size", 20);
			List<JsonObject> ranked = Ranking((int)music["musicId"], level);
			JsonArray top = new JsonArray();
			JsonNode own = null;
			for (int i = 0; i < ranked.Count; i++)
			{
				if (i < size) top.Add(RankEntry(ranked[i], music, i + 1));
				if ((int)ranked[i]["memberId"] == memberId) own = RankEntry(ranked[i], music, i + 1);
			}
			return new JsonObject { ["mmrDatas"] = top, ["mmrData"] = own };
		}

		/// <summary>Records a member's play of a song at a level (1..4): last score and stars, best score and the hero
		/// played. For the game-result endpoint.</summary>
		public void SaveScore(int memberId, int musicId, int level, int score, int star, int characterId)
		{
			JsonObject e = ScoreOf(memberId, musicId, level);
			if (e == null)
			{
				e = new JsonObject { ["musicId"] = musicId, ["level"] = level, ["memberId"] = memberId, ["characterId"] = characterId, ["score"] = score };
				State["scores"].AsArray().Add(e);
			}
			else if (score > (int)e["score"])
			{
				e["score"] = score;
				e["characterId"] = characterId;
			}
			e["lastScore"] = score;
			e["lastStar"] = star;
		}

		JsonObject MusicOf(int musicId)
		{
			foreach (JsonNode m in State["musics"].AsArray())
				if ((int)m["musicId"] == musicId) return m.AsObject();
			throw new ApiError("music not found", "10005");
		}

		JsonObject ScoreOf(int memberId, int musicId, int level)
		{
			foreach (JsonNode s in State["scores"].AsArray())
				if ((int)s["memberId"] == memberId && (int)s["musicId"] == musicId && (int)s["level"] == level) return s.AsObject();
			return null;
		}

		/// <summary>The entries of a song and level, best score first.</summary>
		List<JsonObject> Ranking(int musicId, int level)
		{
			return State["scores"].AsArray().Select(s => s.AsObject())
				.Where(s => (int)s["musicId"] == musicId && (int)s["level"] == level)
				.OrderByDescending(s => (int)s["score"]).ToList();
		}

		JsonObject RankEntry(JsonObject s, JsonObject music, int ranking)
		{
			string name = (string)s["memberName"];
			foreach (JsonNode m in Members)
				if ((int)m["memberId"] == (int)s["memberId"]) name = (string)m["memberName"];
			return new JsonObject
			{
				["memberData"] = new JsonObject { ["memberName"] = name },
				["musicData"] = new JsonObject { ["musicName"] = (string)music["musicName"] },
				["score"] = (int)s["score"],
				["ranking"] = ranking,
				["characterData"] = new JsonObject { ["characterId"] = (int)s["characterId"] }
			};
		}

		/// <summary>The song as the client reads it: its fields, the URLs of its files (picture, detail picture, full, easy
		/// and short audio, one chart per level) and lastScore/lastStar/isPlayed/bestScore per level for the member.</summary>
		JsonObject Song(JsonObject m, int memberId)
		{
			int id = (int)m["musicId"];
			string dir = "music/" + id + "/";
			JsonObject o = Copy(m).AsObject();
			o["createDt"] = m["createDt"].ToString();
			o["points"] = m["points"].ToString();
			o["pictureUrl"] = Url(dir + "picture.png");
			o["detailPictureUrl"] = Url(dir + "detail.png");
			o["url"] = Url(dir + "full.wav");
			o["easyUrl"] = Url(dir + "easy.wav");
			o["shortUrl"] = Url(dir + "short.wav");
			for (int level = 1; level <= 4; level++)
			{
				string name = Levels[level - 1];
				JsonObject s = ScoreOf(memberId, id, level);
				o["configUrl" + name] = Url(dir + name.ToLowerInvariant() + ".json");
				o["lastScore" + name] = s == null ? 0 : (int)s["lastScore"];
				o["lastStar" + name] = s == null ? 0 : (int)s["lastStar"];
				o["isPlayed" + name] = s == null ? 0 : 1;
				o["bestScore" + name] = s == null ? 0 : (int)s["score"];
			}
			return o;
		}
	}
}
