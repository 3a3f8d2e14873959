using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs, played as a user plays them: typed commands on the game's processes over 127.0.0.1.
public class JobTests
{
	static string ScreenPoint(string found) => Regex.Match(found, @"screen (\S+ \S+)").Groups[1].Value;

	// Own squares the local camera shows.
	static List<string> SquaresOnScreen(Peer peer, int player) => peer.Ask("find Square" + player)
		.Select(ScreenPoint).Where(s => s.Split(' ').Select(float.Parse).ToArray() is float[] p && p[0] > 0 && p[0] < 1024 && p[1] > 0 && p[1] < 768)
		.ToList();

	[Fact]
	public void Host_ShowsAddressAndDisconnect()
	{
		using Peer server = new Peer();
		List<string> screen = server.Ask("click Start Server", "wait 0.1", "screen");
		Assert.Matches(@"^box IP Adress: \S+:25000$", screen[0]);
		Assert.Equal("button Disconnect", screen[1]);
	}

	[Fact]
	public void Disconnect_BringsBackTheConnectionMenu()
	{
		using Peer server = new Peer();
		server.Ask("click Start Server", "screen");
		Assert.Equal(new[] { "button Connect", "button Start Server", "field 0 lan-host.example", "field 1 25000" },
			server.Ask("click Disconnect", "wait 0.1", "screen"));
	}

	[Fact]
	public void Join_BothPeersBuildTheBattlefield()
	{
		using Peer server = new Peer(), client = new Peer();
		server.Ask("click Start Server", "screen");
		// A port that is not a number is ignored: Connect still goes to 25000.
		Assert.Contains("field 1 25000", client.Ask("type 1 port", "type 0 127.0.0.1", "screen"));
		client.Do("click Connect");
		Dictionary<string, List<string>>[] found = new Dictionary<string, List<string>>[2];
		foreach ((Peer peer, int me) in new[] { (server, 0), (client, 1) })
		{
			peer.Until("screen", s => s.Any(l => l.StartsWith("box Gold:")));
			Assert.Single(peer.Ask("find Player" + me));
			Assert.Empty(peer.Ask("find Player" + (1 - me)));
			found[me] = new[] { "Square0", "Square1", "Mine0", "Mine1", "Base0", "Base1", "Bezier0", "Bezier1" }
				.ToDictionary(tag => tag, tag => peer.Ask("find " + tag).Select(l => Regex.Replace(l, @" screen \S+ \S+", "")).ToList());
			Assert.Equal(114, found[me]["Square0"].Count);
			Assert.Equal(114, found[me]["Square1"].Count);
			foreach (string tag in new[] { "Mine0", "Mine1" })
				Assert.Equal(new[] { 0f, 1, 2 }, found[me][tag].Select(l => Peer.Field(l, "pos")));
			foreach (string tag in new[] { "Base0", "Base1", "Bezier0", "Bezier1" })
				Assert.Single(found[me][tag]);
			Assert.DoesNotContain(peer.Seen, l => l.Contains("Exception"));
		}
		Assert.Equal(found[0]["Mine0"], found[1]["Mine0"]);
		Assert.Equal(found[0]["Mine1"], found[1]["Mine1"]);
	}

	[Fact]
	public void Camera_PansWithinBoundsAndZoomsWithinMaxZoom()
	{
		(Peer server, Peer client) = Peer.Join();
		using (server) using (client)
		{
			// Half input, half of Velocity a second: 32 frames of 1 unit.
			string camera = server.Ask("axis Horizontal 0.5", "wait 1", "axis Horizontal 0", "find Player0")[0];
			Assert.InRange(Peer.Position(camera)[0], 127 + 30, 127 + 34);
			camera = server.Ask("axis Horizontal 1", "wait 3", "axis Horizontal 0", "axis Vertical 1", "wait 5", "axis Vertical 0", "find Player0")[0];
			Assert.Equal(new[] { 250f, 80, 250 }, Peer.Position(camera));
			camera = server.Ask("axis Mouse ScrollWheel 1", "wait 1", "axis Mouse ScrollWheel 0", "find Player0")[0];
			Assert.Equal(3, Peer.Field(camera, "Zoom"));
			Assert.Equal(80 - 30 * 0.829f, Peer.Position(camera)[1], 1);
			camera = server.Ask("axis Mouse ScrollWheel -1", "wait 1", "axis Mouse ScrollWheel 0", "find Player0")[0];
			Assert.Equal(-3, Peer.Field(camera, "Zoom"));
			Assert.Equal(80 + 30 * 0.829f, Peer.Position(camera)[1], 1);
		}
	}

	[Fact]
	public void Income_IsThirtyPlusTenTwentyThirtyPercentOfOwnMines()
	{
		(Peer server, Peer client) = Peer.Join();
		using (server) using (client)
		{
			// 62 frames of 30 + 10 + 20 + 30 gold a second.
			client.Do("screen", "wait 2", "screen");
			Assert.InRange(Peer.Gold(client.Read()) - Peer.Gold(client.Read()), -187, -185);
		}
	}

	[Fact]
	public void Towers_StandOnOwnSquaresWhileGoldLasts()
	{
		(Peer server, Peer client) = Peer.Join();
		using (server) using (client)
		{
			List<string> squares = SquaresOnScreen(server, 0);
			Assert.Equal(6, squares.Count);
			// A click far from every square builds nothing and keeps the choice.
			server.Do("click Tower", "click Machine Gun", "screen", "mouse 900 100", "screen", "mouse " + squares[0], "screen");
			int before = Peer.Gold(server.Read()), far = Peer.Gold(server.Read()), built = Peer.Gold(server.Read());
			Assert.InRange(far - before, 5, 7);
			Assert.InRange(built - far, -95, -93);
			foreach (Peer peer in new[] { server, client })
			{
				string tower = peer.Until("find Tower0", l => l.Count == 1)[0];
				Assert.Contains("Attack=10", tower);
				Assert.Equal(113, peer.Until("find Square0", l => l.Count == 113).Count);
			}
			// Machine Guns on the other five squares: once Gold is below Cost nothing is built.
			server.Do(squares.Skip(1).SelectMany(s => new[] { "click Machine Gun", "mouse " + s }).Append("screen").ToArray());
			int gold = Peer.Gold(server.Read()), towers = server.Ask("find Tower0").Count;
			Assert.InRange(towers, 2, 5);
			// Refused below 100, and at most ten frames of 3 gold since.
			Assert.InRange(gold, 0, 100 + 30);
			Assert.Equal(114 - towers, client.Until("find Square0", l => l.Count == 114 - towers).Count);
			Assert.Contains("button Tower", server.Ask("click Back", "wait 0.1", "screen"));
		}
	}

	[Fact]
	public void Tech_RaisesCreepVelocityAndLifeStepByStep()
	{
		(Peer server, Peer client) = Peer.Join();
		using (server) using (client)
		{
			// A step costs its entry of costVelocity / costLife: 50, less five frames of 3 gold.
			client.Do("click Tech", "wait 0.1", "screen", "click Light Weight(1)", "wait 0.1", "screen");
			Assert.InRange(Peer.Gold(client.Read()) - Peer.Gold(client.Read()), 30, 50);
			List<string> screen = client.Ask("click Light Weight(2)", "click Improve Armor(1)", "wait 0.1", "screen");
			Assert.DoesNotContain(screen, l => l.Contains("Light Weight"));
			Assert.Contains("button Improve Armor(2)", screen);
			client.Do("click Back", "click Creep", "click Soldier");
			string soldier = client.Until("find Creep1", l => l.Count == 1)[0];
			Assert.Equal(25 + 3 + 5, Peer.Field(soldier, "velocity"));
			Assert.Equal(20 + 20, Peer.Field(soldier, "life"));
		}
	}

	[Fact]
	public void Creeps_JoinTheWaveWhileSupplyAllowsAndWalkTheEnemyPath()
	{
		(Peer server, Peer client) = Peer.Join();
		using (server) using (client)
		{
			List<string> screen = client.Ask("click Creep", "click Tank", "click Tank", "click Tank", "click Soldier", "wait 0.1", "screen");
			Assert.Contains("button Tank(2)", screen);
			Assert.Contains("button Soldier(0)", screen);
			screen = client.Ask("click Clear", "click Soldier", "wait 0.1", "screen");
			Assert.Contains("button Tank(0)", screen);
			Assert.Contains("button Soldier(1)", screen);
			float[] start = Peer.Position(server.Until("find Creep1", l => l.Count == 1)[0]);
			// Near the start of the server's path, (-141, 1, -105).
			Assert.InRange(start[0], -146, -136);
			Assert.InRange(start[2], -105, -95);
			Assert.Contains(client.Ask("screen"), l => l.Contains("Supply: 15"));
			// The server moves it; the client gets its positions.
			client.Until("find Creep1", l => l.Count == 1 && Peer.Position(l[0])[2] > -80);
		}
	}

	[Fact]
	public void Target_CreepsDrainTheChosenMineForTheirOwner()
	{
		(Peer server, Peer client) = Peer.Join();
		using (server) using (client)
		{
			server.Do("click Creep", "click Tank", "click Tank");
			server.Until("find Creep0", l => l.Count == 2);
			// 422 frames of 90 gold a second, and the enemy's first mine, whose last gold both
			// tanks drain in one frame.
			server.Do("click Clear", "click Back", "screen", "wait 14", "screen");
			Assert.InRange(Peer.Gold(server.Read()) - Peer.Gold(server.Read()), -1367, -1365);
			foreach (Peer peer in new[] { server, client })
				Assert.Equal(new[] { 1f, 2 }, peer.Until("find Mine1", l => l.Count == 2).Select(l => Peer.Field(l, "pos")));
			// The client lost the 10 % of its first mine.
			client.Do("screen", "wait 2", "screen");
			Assert.InRange(Peer.Gold(client.Read()) - Peer.Gold(client.Read()), -166, -164);
			List<string> screen = server.Ask("click Target", "wait 0.1", "screen");
			Assert.DoesNotContain("button Mine 1", screen);
			Assert.Contains("button Mine 2", screen);
			Assert.Equal(1, Peer.Field(server.Ask("click Mine 3", "find Player0")[0], "currentMine"));
		}
	}

	[Fact]
	public void Base_TakesCreepAttacksUntilDestroyedOnBothPeers()
	{
		(Peer server, Peer client) = Peer.Join();
		using (server) using (client)
		{
			client.Do("click Target", "click Base", "click Back", "click Creep", "click Tank", "click Tank");
			bool hit = false;
			client.Until("find Base0", l => (hit |= l.Any(b => Peer.Field(b, "Life") < 50)) && l.Count == 0);
			Assert.Empty(server.Until("find Base0", l => l.Count == 0));
		}
	}

	[Fact]
	public void TowerFire_SlowsAndKillsTheEnemyCreep()
	{
		(Peer server, Peer client) = Peer.Join();
		using (server) using (client)
		{
			List<string> squares = SquaresOnScreen(server, 0);
			server.Do("click Tower", "click Crippling Tower", "mouse " + squares[0], "click Machine Gun", "mouse " + squares[1]);
			client.Do("click Target", "click Base", "click Back", "click Creep", "click Soldier");
			client.Until("find Creep1", l => l.Count == 1);
			client.Do("click Clear");
			bool slowed = false;
			server.Until("find Creep1", l => (slowed |= l.Any(c => Peer.Field(c, "_SlowEffect") == 8)) && l.Count == 0);
			Assert.Empty(client.Until("find Creep1", l => l.Count == 0));
		}
	}
}
