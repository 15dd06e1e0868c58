// The start: does Unity's part for the game and no more. Registers the scene loader, loads the
// first scene and runs the frame loop, reading device input from standard input, one command a
// line, until the game quits or the input ends:
//   wait N        run the loop for N seconds
//   key NAME      press and release a key (UnityEngine.KeyCode name)
//   quit          quit the application
using System;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		Scenes.Register();
		Engine.LoadScene(Scenes.Boot);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try {
				Run(words);
			} catch (Exception e) {
				Console.WriteLine("? " + line + ": " + e.Message);
			}
		}
		return 0;
	}

	static void Run(string[] words) {
		switch (words[0]) {
			case "wait":
				Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "key":
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
				Input.PressKey(key);
				Engine.Step();
				Input.ReleaseKey(key);
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("? unknown command: " + words[0]);
				break;
		}
	}
}
