// Starts the program as example/ does, on a fresh data folder, and drives it with the typed commands.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one shared state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	public static string dataFolder;

	// A fresh start: no saved data, the given scene loaded and one frame run.
	public static void Start(string scene = "Title")
	{
		dataFolder = Path.Combine(Path.GetTempPath(), "braroria-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("BRARORIA_DATA", dataFolder);
		Restart(scene);
	}

	// Starts again on the same data folder, as a second run of the program.
	public static void Restart(string scene = "Title")
	{
		Host.Reset();
		// A new run of the program starts with no world selected.
		Braroria.Saving.SaveFileNumber = -1;
		Scenes.Register();
		SceneManager.LoadScene(scene);
		Host.Frame();
	}

	// Runs typed commands, one a line, and returns what they print.
	public static string Run(params string[] lines)
	{
		string output = "";
		foreach (string line in lines)
			output += Commands.Run(line);
		return output;
	}
}
