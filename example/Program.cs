// The host's part of the engine: registers the scenes, loads the title and runs frames while it reads typed commands.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		SceneManager.LoadScene("Title");
		Host.Frame();
		string line;
		while (!Host.quitRequested && (line = Console.ReadLine()) != null)
		{
			try
			{
				Console.Write(Commands.Run(line));
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}
		if (!Host.quitRequested)
			Host.Quit();
	}
}
