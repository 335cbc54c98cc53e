// Stands in for the game's server: boot endpoints (version, maintenance, config list) and login/register/member info.
using System;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>{Android, iOS}: the store versions (data/state/version.json); the client compares Android with its own.</summary>
		public JsonNode GetGameVersion(Form f)
		{
			return Copy(State["version"]);
		}

		/// <summary>{isMaintenance, maintenanceId, startDt, stopDt (epoch ms, UTC), content} from data/state/maintenance.json.</summary>
		public JsonNode GetMaintenenceInfo(Form f)
		{
			return Copy(State["maintenance"]);
		}

		/// <summary>[{csvName, csvVersion, csvUrl, recordStatus}]: the config files (data/state/csvList.json) with the URL
		/// each is served at (data/files/configFiles/).</summary>
		public JsonNode GetCsvList(Form f)
		{
			JsonArray list = new JsonArray();
			foreach (JsonNode e in State["csvList"].AsArray())
			{
				JsonObject o = Copy(e).AsObject();
				o["csvUrl"] = Url("configFiles/" + (string)e["csvName"]);
				list.Add(o);
			}
			return list;
		}

		/// <summary>The member of this device. A member of the data set with no device yet is taken by the first device
		/// that logs in; an unknown device otherwise gets code 10001 (not registered) and must Register.</summary>
		public JsonNode Login(Form f)
		{
			string device = f.Str("deviceId");
			JsonObject free = null;
			foreach (JsonNode m in Members)
			{
				string d = (string)m["deviceId"];
				if (d == device) return LoggedIn(m.AsObject(), f);
				if (string.IsNullOrEmpty(d) && free == null) free = m.AsObject();
			}
			if (free == null) throw new ApiError("not registered", "10001");
			free["deviceId"] = device;
			return LoggedIn(free, f);
		}

		/// <summary>Registers this device as a new member named memberName, starting with the gems it collected while
		/// loading (points) and the six heroes at their first level (data/state/newMember.json).</summary>
		public JsonNode Register(Form f)
		{
			string device = f.Str("deviceId");
			string name = f.Str("memberName");
			foreach (JsonNode m in Members)
				if ((string)m["deviceId"] == device) throw new ApiError("already registered", "10003");
			int id = 1;
			foreach (JsonNode m in Members) id = Math.Max(id, (int)m["memberId"] + 1);
			JsonObject member = Copy(State["newMember"]["member"]).AsObject();
			member["memberId"] = id;
			member["deviceId"] = device;
			member["memberName"] = name;
			member["points"] = (int)member["points"] + f.Int("points", 0);
			member["createDt"] = NowMs();
			Members.Add(member);
			JsonArray chars = State["characters"].AsArray();
			foreach (JsonNode c in State["newMember"]["characters"].AsArray())
			{
				JsonObject ch = Copy(c).AsObject();
				ch["memberId"] = id;
				chars.Add(ch);
			}
			return LoggedIn(member, f);
		}

		/// <summary>The member's status as the home screen reads it: the member object of data/state/members.json as it
		/// stands (other areas keep its fields, e.g. cp, points, notReadMsgCount, current).</summary>
		public JsonNode GetMemberInfo(Form f)
		{
			JsonObject m = Member(f);
			CountUnread(m);
			CountUnreadStories(m);
			return MemberData(m);
		}

		JsonNode LoggedIn(JsonObject member, Form f)
		{
			member["loginDt"] = NowMs();
			if (f.Has("osVersion")) member["osVersion"] = f["osVersion"];
			if ((int)member["isBlock"] != 0) throw new ApiError("該当ユーザーアカウントは停止されました。", "10004");
			return MemberData(member);
		}

		/// <summary>A copy of the member without its device id, with the seconds left of its bonus lockout (noBonusTime)
		/// and of its 10-hour offer (levelUpTime).</summary>
		public JsonObject MemberData(JsonObject member)
		{
			long noBonus = NoBonusLeft(member);
			JsonObject o = Copy(member).AsObject();
			o.Remove("deviceId");
			o["noBonusTime"] = noBonus;
			o["levelUpTime"] = SecondsLeft(member["levelUpDt"]);
			return o;
		}
	}
}
