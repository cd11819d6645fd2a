using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using UnityEngine.StandIn;

/// <summary>
/// A test that plays the game as start/ runs it: the server stand-in on 127.0.0.1, the scene laid out, the loop
/// stepped by input lines, and the result read from the game's state, its save file or the server.
/// </summary>
public abstract class GameTest : EngineTest {
	readonly HttpListener server;

	protected GameTest() {
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = GameServer.Start(port, System.IO.Path.Combine(dataPath, "server"));
		Environment.SetEnvironmentVariable("UNITY_EXAMPLE_HOSTS", "127.0.0.1:" + port);
		Start.Boot(640, 960);
		Host.Step();
	}

	public override void Dispose() {
		server.Close();
		base.Dispose();
	}

	/// <summary>Runs the input lines as start/ does and returns what they printed.</summary>
	protected string Play(params string[] lines) {
		var output = new StringBuilder();
		foreach (string line in lines) Start.Run(line, output);
		return output.ToString();
	}

	protected string Dump() { return Play("dump"); }

	/// <summary>A static field of the game's shared context.</summary>
	protected static T Game<T>(string name) {
		return (T)typeof(GameContext).GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
	}
}
