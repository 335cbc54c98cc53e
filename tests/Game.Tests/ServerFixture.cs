// Starts the server stand-in (stubs/GameServer) in this test process, once, on a free loopback port, and points
// HttpHandle at it (env GAME_SERVER_ROOT and HttpHandle.serverRoot / s3url / marketUrl).
// Use:  GameServer.Server server = ServerFixture.Reset();   // at a test's start: data set reloaded, request log cleared
//       server.Requests (what the game posted: Url, Name, Form), server.State["members"] ... (the state in memory),
//       server.FailNext("GetGameVersion", "msg") (the next reply to that API is an error).
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;

public static class ServerFixture
{
	static GameServer.Server server;

	public static GameServer.Server Server
	{
		get
		{
			if (server == null)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				server = GameServer.Server.Start(port);
				Environment.SetEnvironmentVariable("GAME_SERVER_ROOT", server.Root);
				HttpHandle.serverRoot = server.Root;
				HttpHandle.s3url = server.Root;
				HttpHandle.marketUrl = server.Root + "market.html";
			}
			return server;
		}
	}

	public static GameServer.Server Reset()
	{
		Server.Reset();
		return server;
	}

	/// <summary>How many requests the game posted to that API name (or fetched at that path) so far.</summary>
	public static int Count(string name)
	{
		return Server.Requests.Count(r => r.Name == name);
	}

	/// <summary>The server's character of the data set's member with that character id.</summary>
	public static JsonNode Character(GameServer.Server server, int id)
	{
		return server.State["characters"].AsArray().First(c => (int)c["memberId"] == 1 && (int)c["characterData"]["characterId"] == id);
	}
}
