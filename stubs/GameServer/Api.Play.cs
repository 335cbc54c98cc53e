// Stands in for the game server's play endpoint that the play scene calls: GetGameResult on a quit (isQuit=1), which
// records nothing of the play (no score, stars or exp; the member is checked).
// The full result (isQuit=0: exp, levels, best scores) belongs to the result screen's area.
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Api
	{
		public JsonNode GetGameResult(Form f)
		{
			JsonObject m = Member(f);
			if (f.Int("isQuit") != 1) throw new ApiError("only a quit is recorded here", "10000");
			return new JsonObject { ["memberId"] = (int)m["memberId"], ["musicId"] = f.Int("musicId"), ["isQuit"] = 1 };
		}
	}
}
