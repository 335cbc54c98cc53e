// Stands in for the game's server: the options screen's rename (GetMemberEdit). A name that another player holds
// (another member, or another player of the ranking scores, data/state/scores.json) is refused with code 20001.
// The legal pages the options screen opens (credit.html, pp.html, lygy.html) are static files under data/files.
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		/// <summary>Renames the member (memberId, memberName); the member's data as it now stands.</summary>
		public JsonNode GetMemberEdit(Form f)
		{
			JsonObject m = Member(f);
			string name = f.Str("memberName");
			if (name.Length == 0) throw new ApiError("missing memberName", "10002");
			int id = (int)m["memberId"];
			foreach (JsonNode o in Members)
				if ((int)o["memberId"] != id && (string)o["memberName"] == name) throw new ApiError("name taken", "20001");
			foreach (JsonNode e in State["scores"].AsArray())
				if ((int)e["memberId"] != id && (string)e["memberName"] == name) throw new ApiError("name taken", "20001");
			m["memberName"] = name;
			return MemberData(m);
		}
	}
}
