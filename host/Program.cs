// Starts the game as the engine does: the first scene is the main menu. Each line read from standard input
// becomes that frame's input, then half a second of frames runs and the log and the screen are printed.
//   (empty line) or "any"  press any key          "play"     the Play button (StartGame)
//   a button name (Action, Jump, Shoot, ...)      "signout"  the console signs the user out
//   "wait N"  run N seconds                       "quit"     end
//   "set KEY N"  sets an int through saveManager (not the purchase key)   "get KEY"  prints it
// Quitting, or the end of the input, quits through Application.Quit, which saves the prefs to the user's storage.
using System;
using JALVIBEX.ConsoleManagers.User;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	static MenuScene scene;

	public static void Main()
	{
		Application.logMessageReceived += (text, stack, type) => Console.WriteLine("[" + type + "] " + text);
		SceneManager.buildScenes.Add("menu");
		EngineHost.sceneBuilder = name => { if (name == "menu") scene = MenuScene.Build(); };
		SceneManager.LoadScene("menu");
		Run(0.5f);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "quit") break;
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (line == "" || line == "any") Press("Submit");
			else if (line == "play") { if (scene.play.isActiveAndEnabled) scene.play.onClick.Invoke(); }
			else if (line == "signout") ConsoleUserManager.Instance.HostSignOut();
			else if (words[0] == "wait" && words.Length > 1) { if (float.TryParse(words[1], out float s)) Run(s); else Console.WriteLine("not a number: " + words[1]); continue; }
			else if (words[0] == "set" && words.Length > 2)
			{
				if (words[1] == "aStoryUnlocked") Console.WriteLine("refused: a purchase is not set here");
				else if (int.TryParse(words[2], out int n)) saveManager.SetInt(words[1], n);
				else Console.WriteLine("not a number: " + words[2]);
			}
			else if (words[0] == "get" && words.Length > 1) Console.WriteLine(words[1] + " = " + saveManager.GetInt(words[1]));
			else Press(line);
			Run(0.5f);
		}
		Application.Quit();
	}

	static void Press(string button)
	{
		ReInput.HostPress(button);
		EngineHost.Step();
		ReInput.HostRelease(button);
	}

	static void Run(float seconds)
	{
		EngineHost.RunSeconds(seconds);
		Console.WriteLine("scene: " + SceneManager.GetActiveScene().name + "  showing: " + (scene != null ? scene.Showing() : ""));
	}
}
