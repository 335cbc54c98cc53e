// Stands in for the game's server: the mailbox (message list, read, claim the reward, delete). Each member's messages
// and their read/received state are kept in data/state/messages.json; a claimed reward (cp, points, and the items
// "characterId:s,m,l,ll,z|…") is added to the member and its characters.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>[{messageData{messageId,title,content,pictureUrl?,type,genre,createDt,item?,cp,points}, memberData{memberId},
		/// isRead, isReceived}]: the member's messages, newest first. A pictureUrl names a file of data/files.</summary>
		public JsonNode GetMessageList(Form f)
		{
			JsonObject member = Member(f);
			JsonArray list = new JsonArray();
			foreach (JsonObject e in MessagesOf((int)member["memberId"]))
			{
				JsonObject m = Copy(e["messageData"]).AsObject();
				if (m["pictureUrl"] != null) m["pictureUrl"] = Url((string)m["pictureUrl"]);
				list.Add(new JsonObject
				{
					["messageData"] = m,
					["memberData"] = new JsonObject { ["memberId"] = (int)member["memberId"] },
					["isRead"] = (int)e["isRead"],
					["isReceived"] = (int)e["isReceived"]
				});
			}
			CountUnread(member);
			return list;
		}

		/// <summary>Marks the message read.</summary>
		public JsonNode ReadMessage(Form f)
		{
			JsonObject member = Member(f);
			JsonObject e = MessageOf(member, f.Int("messageId"));
			e["isRead"] = 1;
			CountUnread(member);
			return new JsonObject { ["messageId"] = (int)e["messageData"]["messageId"], ["isRead"] = 1 };
		}

		/// <summary>Gives the message's reward to the member once (code 30002 when already received, 30003 when it
		/// carries none): cp, points, and the items to the characters. The member's cp and points as they now stand.</summary>
		public JsonNode ReceiveMessage(Form f)
		{
			JsonObject member = Member(f);
			JsonObject e = MessageOf(member, f.Int("messageId"));
			JsonNode d = e["messageData"];
			if ((int)d["genre"] < 2) throw new ApiError("no reward", "30003");
			if ((int)e["isReceived"] == 1) throw new ApiError("already received", "30002");
			member["cp"] = (int)member["cp"] + (int)d["cp"];
			member["points"] = (int)member["points"] + (int)d["points"];
			string item = (string)d["item"];
			if (!string.IsNullOrEmpty(item)) AddItems((int)member["memberId"], item);
			e["isReceived"] = 1;
			return new JsonObject { ["cp"] = (int)member["cp"], ["points"] = (int)member["points"] };
		}

		/// <summary>Deletes the message (code 30004 while its reward is unclaimed).</summary>
		public JsonNode DeleteMessage(Form f)
		{
			JsonObject member = Member(f);
			JsonObject e = MessageOf(member, f.Int("messageId"));
			if ((int)e["messageData"]["genre"] >= 2 && (int)e["isReceived"] == 0) throw new ApiError("reward not received", "30004");
			State["messages"].AsArray().Remove(e);
			CountUnread(member);
			return new JsonObject { ["messageId"] = (int)e["messageData"]["messageId"] };
		}

		List<JsonObject> MessagesOf(int memberId)
		{
			var list = new List<JsonObject>();
			foreach (JsonNode e in State["messages"].AsArray())
				if ((int)e["memberId"] == memberId) list.Add(e.AsObject());
			list.Sort((a, b) => ((long)b["messageData"]["createDt"]).CompareTo((long)a["messageData"]["createDt"]));
			return list;
		}

		JsonObject MessageOf(JsonObject member, int messageId)
		{
			foreach (JsonObject e in MessagesOf((int)member["memberId"]))
				if ((int)e["messageData"]["messageId"] == messageId) return e;
			throw new ApiError("message not found", "30001");
		}

		/// <summary>Keeps the member's notReadMsgCount (the home screen's badge) in step with the messages.</summary>
		void CountUnread(JsonObject member)
		{
			int n = 0;
			foreach (JsonObject e in MessagesOf((int)member["memberId"]))
				if ((int)e["isRead"] == 0) n++;
			member["notReadMsgCount"] = n;
		}
	}
}
