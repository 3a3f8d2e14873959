/*
 * Runs game processes for tests by writing command lines to their standard input and queuing each
 * printed line from a background reader. An answer is the lines up to an `end` marker, so every
 * `screen` or `find` sent must be followed by one `Read`, or later reads pick up stale lines.
 * Until polls a command until a check passes, and Join uses it to pair a server with a client.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

// One process of the game, fed typed commands on its standard input.
sealed class Peer : IDisposable
{
	readonly Process process;
	readonly BlockingCollection<string> output = new BlockingCollection<string>();
	public readonly List<string> Seen = new List<string>();

	public Peer()
	{
		process = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Game.dll"))
			{ RedirectStandardInput = true, RedirectStandardOutput = true });
		// A null line marks the end of the stream and is not queued.
		process.OutputDataReceived += (sender, e) => { if (e.Data != null) output.Add(e.Data); };
		process.BeginOutputReadLine();
	}

	// Two processes: a server, and a client that joins it; both have built the battlefield.
	public static (Peer, Peer) Join()
	{
		Peer server = new Peer(), client = new Peer();
		// If any step fails, both processes are killed before rethrowing.
		try
		{
			server.Ask("click Start Server", "screen");
			client.Do("type 0 127.0.0.1", "click Connect");
			foreach (Peer p in new[] { server, client })
				p.Until("screen", s => s.Any(l => l.StartsWith("box Gold:")));
			return (server, client);
		}
		catch
		{
			server.Dispose();
			client.Dispose();
			throw;
		}
	}

	public void Do(params string[] commands)
	{
		// The trailing newline ends the last command too, and flushing sends them at once.
		process.StandardInput.Write(string.Join("\n", commands) + "\n");
		process.StandardInput.Flush();
	}

	// Runs the commands, the last a `screen` or `find`, and returns what that printed.
	public List<string> Ask(params string[] commands)
	{
		Do(commands);
		return Read();
	}

	// What the next `screen` or `find` printed.
	public List<string> Read()
	{
		List<string> lines = new List<string>();
		// The `end` line is consumed but not returned.
		for (string line = Next(); line != "end"; line = Next())
			lines.Add(line);
		Seen.AddRange(lines);
		return lines;
	}

	string Next() => output.TryTake(out string line, 30000) ? line : throw new TimeoutException("no answer");

	public List<string> Until(string command, Func<List<string>, bool> done, int seconds = 60)
	{
		Stopwatch clock = Stopwatch.StartNew();
		// The deadline is checked only between polls, so the last poll can overrun it.
		for (List<string> lines; clock.Elapsed.TotalSeconds < seconds; )
			if (done(lines = Ask(command)))
				return lines;
		throw new TimeoutException(command);
	}

	/// <summary>
	/// For "box Gold: -15" this gives -15.
	/// </summary>
	public static int Gold(List<string> screen) => int.Parse(Regex.Match(string.Join("\n", screen), @"Gold: (-?\d+)").Groups[1].Value);

	public static float[] Position(string line) => Regex.Match(line, @"\((.*?)\)").Groups[1].Value.Split(", ").Select(float.Parse).ToArray();

	/// <summary>
	/// For "hp=12.5 x" and "hp" this gives 12.5.
	/// </summary>
	public static float Field(string line, string name) => float.Parse(Regex.Match(line, @"\b" + name + @"=([-\d.E]+)").Groups[1].Value);

	public void Dispose()
	{
		process.Kill();
		process.WaitForExit();
	}
}
