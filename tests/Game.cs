using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// The built game as a child process with a save folder of its own. Commands are typed one group
/// at a time; each group ends with `screen`, whose lines come back, and everything printed is kept
/// in the log. Start it again on the same folder to test what was saved.
/// </summary>
public sealed class Game : IDisposable
{
	public readonly string dataPath;
	public readonly List<string> log = new List<string>();
	Process process;

	public Game(string dataPath = null)
	{
		this.dataPath = dataPath ?? NewFolder();
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Bowling.dll") + "\"") {
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		start.Environment["PERSISTENT_DATA_PATH"] = this.dataPath;
		process = Process.Start(start);
		process.ErrorDataReceived += (s, e) => { };
		process.BeginErrorReadLine();
	}

	/// <summary>A new, empty save folder.</summary>
	public static string NewFolder()
	{
		return Directory.CreateTempSubdirectory("bowling-test-").FullName;
	}

	/// <summary>Writes a saved model as the game does, e.g. player.dat, into the folder.</summary>
	public static void Save<T>(string folder, string file, T model)
	{
		using (FileStream f = File.Create(Path.Combine(folder, file))) ProtoBuf.Serializer.Serialize(f, model);
	}

	public static T Load<T>(string folder, string file)
	{
		using (FileStream f = File.OpenRead(Path.Combine(folder, file))) return ProtoBuf.Serializer.Deserialize<T>(f);
	}

	/// <summary>For tests that run the game's classes in this process: their own new save folder.</summary>
	public static string UseNewFolder()
	{
		string folder = NewFolder();
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		return folder;
	}

	/// <summary>Runs the commands, then `screen`, and returns the screen's lines from "scene NAME" on.</summary>
	public List<string> Do(params string[] commands)
	{
		foreach (string c in commands) process.StandardInput.WriteLine(c);
		process.StandardInput.WriteLine("screen");
		process.StandardInput.Flush();
		var screen = new List<string>();
		string line;
		while ((line = process.StandardOutput.ReadLine()) != null) {
			log.Add(line);
			if (line.StartsWith("scene ")) screen.Clear();
			if (line.Length == 0 && screen.Count > 0) return screen;
			if (line.StartsWith("scene ") || screen.Count > 0) screen.Add(line);
		}
		throw new InvalidOperationException("the game ended:\n" + string.Join("\n", log));
	}

	/// <summary>Repeats the commands until the screen shows the text or name.</summary>
	public List<string> Until(string shown, int times, params string[] commands)
	{
		for (int i = 0; i < times; i++) {
			List<string> screen = Do(commands);
			if (Shows(screen, shown)) return screen;
		}
		throw new InvalidOperationException("never showed " + shown + ":\n" + string.Join("\n", log.Skip(log.Count - 60)));
	}

	public const string Strike = "drag 478 390 478 200", Gutter = "drag 480 390 560 300";

	/// <summary>
	/// Throws with the drag, tapping the round screens away, until the match's end screen ("Touch To
	/// Continue"), and returns it. The screen is read after every command, as the press of a later
	/// command would take the place of the tap that the end screen waits for.
	/// </summary>
	public List<string> PlayMatch(string drag)
	{
		for (int i = 0; i < 300; i++) {
			List<string> screen = Do(new[] { "tap 480 100", drag, "wait 10" }[i % 3]);
			if (Shows(screen, "Touch To Continue")) return screen;
		}
		throw new InvalidOperationException("the match never ended");
	}

	/// <summary>Types quit and waits for the end.</summary>
	public void Quit()
	{
		process.StandardInput.WriteLine("quit");
		process.StandardInput.Close();
		string line;
		while ((line = process.StandardOutput.ReadLine()) != null) log.Add(line);
		process.WaitForExit();
	}

	public void Dispose()
	{
		if (!process.HasExited) process.Kill();
		process.Dispose();
	}

	/// <summary>Whether the screen shows an element drawn from the name, or the text.</summary>
	public static bool Shows(List<string> screen, string nameOrText)
	{
		return screen.Any(l => l.StartsWith("sprite " + nameOrText + " ") || l.StartsWith("button " + nameOrText + " ") || l.StartsWith("text \"" + nameOrText + "\""));
	}

	public static string Line(List<string> screen, string start)
	{
		return screen.FirstOrDefault(l => l.StartsWith(start));
	}
}
