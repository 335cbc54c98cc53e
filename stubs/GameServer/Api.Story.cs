// Stands in for the game's server: the stories. Each character has four episodes (storyId = (characterId-1)*4 + episode),
// unlocked by the character's level (1, 3, 7, 15); which ones a member has read is kept in data/state/stories.json.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		static readonly int[] StoryLevels = { 1, 3, 7, 15 };

		/// <summary>[{chapterId, characterId, storyDatas[{storyId, level, isRead}]}]: per character, the episodes its
		/// level has unlocked, from the first.</summary>
		public JsonNode GetStoryList(Form f)
		{
			JsonObject member = Member(f);
			JsonArray list = new JsonArray();
			foreach (JsonObject c in CharactersOf((int)member["memberId"]))
			{
				int id = (int)c["characterData"]["characterId"];
				JsonArray stories = new JsonArray();
				for (int ep = 1; ep <= StoryLevels.Length && (int)c["level"] >= StoryLevels[ep - 1]; ep++)
				{
					int storyId = (id - 1) * 4 + ep;
					stories.Add(new JsonObject { ["storyId"] = storyId, ["level"] = StoryLevels[ep - 1], ["isRead"] = HasRead(StoriesRead(member), storyId) ? 1 : 0 });
				}
				list.Add(new JsonObject { ["chapterId"] = id, ["characterId"] = id, ["storyDatas"] = stories });
			}
			CountUnreadStories(member);
			return list;
		}

		/// <summary>Marks the episode read; code 40001 for an episode the character's level has not unlocked.</summary>
		public JsonNode ReadStory(Form f)
		{
			JsonObject member = Member(f);
			int storyId = f.Int("storyId");
			if (!StoryUnlocked(member, storyId)) throw new ApiError("story locked", "40001");
			JsonArray read = StoriesRead(member);
			if (!HasRead(read, storyId)) read.Add(storyId);
			CountUnreadStories(member);
			return new JsonObject { ["storyId"] = storyId, ["isRead"] = 1 };
		}

		bool StoryUnlocked(JsonObject member, int storyId)
		{
			int ep = (storyId - 1) % 4;
			foreach (JsonObject c in CharactersOf((int)member["memberId"]))
				if ((int)c["characterData"]["characterId"] == (storyId - 1) / 4 + 1) return storyId >= 1 && (int)c["level"] >= StoryLevels[ep];
			return false;
		}

		static bool HasRead(JsonArray read, int storyId)
		{
			foreach (JsonNode n in read)
				if ((int)n == storyId) return true;
			return false;
		}

		/// <summary>The member's read storyIds (an entry of data/state/stories.json, made when missing).</summary>
		JsonArray StoriesRead(JsonObject member)
		{
			JsonArray all = State["stories"].AsArray();
			foreach (JsonNode e in all)
				if ((int)e["memberId"] == (int)member["memberId"]) return e["read"].AsArray();
			JsonObject entry = new JsonObject { ["memberId"] = (int)member["memberId"], ["read"] = new JsonArray() };
			all.Add(entry);
			return entry["read"].AsArray();
		}

		/// <summary>Keeps the member's notReadStoryCount (the home screen's badge) in step with the unlocked episodes.</summary>
		void CountUnreadStories(JsonObject member)
		{
			int n = 0;
			JsonArray read = StoriesRead(member);
			foreach (JsonObject c in CharactersOf((int)member["memberId"]))
				for (int ep = 1; ep <= StoryLevels.Length && (int)c["level"] >= StoryLevels[ep - 1]; ep++)
					if (!HasRead(read, ((int)c["characterData"]["characterId"] - 1) * 4 + ep)) n++;
			member["notReadStoryCount"] = n;
		}
	}
}
