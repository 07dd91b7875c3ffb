using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Runs the built game as a child process with its own save folder, feeds it host commands and
/// keeps what it prints.
/// </summary>
public sealed class Game
{
	public readonly string dataPath;

	public Game()
	{
		dataPath = Path.Combine(Path.GetTempPath(), "bowling-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
	}

	/// <summary>Starts the program, types the commands, and returns standard output once it ends.</summary>
	public string Run(params string[] commands)
	{
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Bowling.dll") + "\"") {
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		start.Environment["PERSISTENT_DATA_PATH"] = dataPath;
		using (Process process = Process.Start(start)) {
			process.ErrorDataReceived += (s, e) => { };
			process.BeginErrorReadLine();
			process.StandardInput.Write(string.Join("\n", commands) + "\n");
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}

	/// <summary>The screens printed by `screen`, each its lines from "scene NAME" on.</summary>
	public static List<List<string>> Screens(string output)
	{
		var screens = new List<List<string>>();
		string[] kinds = { "scene ", "sprite ", "button ", "text ", "ball ", "pins standing" };
		foreach (string line in output.Split('\n').Select(l => l.TrimEnd('\r'))) {
			if (line.StartsWith("scene ")) screens.Add(new List<string>());
			if (screens.Count > 0 && kinds.Any(line.StartsWith)) screens[screens.Count - 1].Add(line);
		}
		return screens;
	}

	public static List<string> LastScreen(string output)
	{
		return Screens(output).Last();
	}

	/// <summary>Whether the screen shows an element drawn from the name, or the text.</summary>
	public static bool Shows(List<string> screen, string nameOrText)
	{
		return screen.Any(l => l.StartsWith("sprite " + nameOrText + " ") || l.StartsWith("button " + nameOrText + " ") || l.StartsWith("text \"" + nameOrText + "\""));
	}
}
