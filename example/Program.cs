// The start: plays the Unity player's part. It creates the SceneLoader, which loads the game's scenes,
// then runs frames from commands read on standard input, one a line, until quit or end of input.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	/// <summary>
	/// Parses each command line and drives frames; a parse error in an argument throws, and nothing
	/// here catches it, so the run ends.
	/// </summary>
	public static void Main()
	{
		Scenes.Start();
		// Runs until the loader has loaded the three scenes and hidden the loading label.
		for (int frames = 0; frames < 30 && (!MenuManager.singleton || MenuManager.singleton.loadingLabel.active); frames++)
		{
			Engine.Step();
		}
		string line;
		while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
		{
			// Splits into at most two words, the command and the rest of the line as its argument;
			// for example "wait 0.5" gives "wait" and "0.5".
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			string argument = words.Length > 1 ? words[1] : "";
			switch (words[0])
			{
				case "wait":
					// Converts seconds to frames: "wait 0.5" with a deltaTime of 0.02 steps 25
					// frames, and it stops early if quit is requested.
					for (int frames = Mathf.RoundToInt(Number(argument) / Time.deltaTime); frames > 0 && !Engine.quitRequested; frames--)
					{
						Engine.Step();
					}
					break;
				case "hold":
				case "release":
					Input.SetKey(Key(argument), words[0] == "hold");
					break;
				// The key is down for exactly one stepped frame; the release is set without
				// stepping, so it takes effect on the next step.
				case "press":
					Input.SetKey(Key(argument), true);
					Engine.Step();
					Input.SetKey(Key(argument), false);
					break;
				case "tilt":
					// Tilt sets only the y axis of the acceleration; x and z stay 0.
					Input.acceleration = new Vector3(0, Number(argument), 0);
					break;
				case "touch":
					Input.SetTouch(Number(argument));
					break;
				case "untouch":
					Input.SetTouch(-1);
					break;
				case "click":
					Scenes.Click(argument);
					break;
				case "pause":
					// bool.Parse accepts only "true" or "false", in any letter case.
					Engine.SendToAll("OnApplicationPause", bool.Parse(argument));
					break;
				case "focus":
					Engine.SendToAll("OnApplicationFocus", bool.Parse(argument));
					break;
				case "show":
					Console.Write(Show());
					break;
				case "quit":
					return;
				default:
					Console.Error.WriteLine("Unknown command: " + line);
					break;
			}
		}
	}

	private static float Number(string text)
	{
		// Invariant culture makes "0.5" parse with a dot whatever the machine's locale is.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	private static KeyCode Key(string name)
	{
		// Matches the name ignoring case, so "space" gives KeyCode.Space; an unknown name throws.
		return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
	}

	/// <summary>The state, the ship, the player's items, the current panel and every active, visible label.</summary>
	public static string Show()
	{
		StringBuilder text = new StringBuilder();
		GameEngine engine = GameEngine.singleton;
		if (engine)
		{
			// The game-over cause is appended only in the Ending and ScoreBoard states.
			text.AppendLine("state " + engine.state + (engine.state == GameEngine.State.Ending || engine.state == GameEngine.State.ScoreBoard ? " (" + engine.gameOverCause + ")" : ""));
			text.AppendLine("distance " + MainShip.singleton.GetDistance().ToString("0.0", CultureInfo.InvariantCulture) + " speed " + MainShip.singleton.shipSpeed.ToString("0.0", CultureInfo.InvariantCulture)
				+ " angle " + MainShip.singleton.GetAngle().ToString("0.0", CultureInfo.InvariantCulture));
			text.AppendLine("credits " + Store.singleton.credits + " shields " + engine.nbShields + " megaboosts " + engine.nbMegaboosts + " magnet " + engine.magnetActive);
		}
		if (MenuManager.singleton)
		{
			text.AppendLine("panel " + (MenuManager.singleton.panelManager.CurrentPanel ? MenuManager.singleton.panelManager.CurrentPanel.name : "none"));
		}
		foreach (SpriteText label in Object.FindObjectsOfType(typeof(SpriteText)))
		{
			// Hidden and empty labels are skipped, and newlines become " | " so each label prints
			// on one line.
			if (label.Visible && label.Text != "")
			{
				text.AppendLine("  " + label.name + ": " + label.Text.Replace("\n", " | "));
			}
		}
		return text.ToString();
	}
}
