// Test helper: a fresh world built by the start's own scenes, with its own PlayerPrefs file.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
	/// <summary>Starts the game on a fresh PlayerPrefs file (or the given one) and runs until the scenes are loaded.</summary>
	public static void Start(string prefsFile = null)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile ?? Path.GetTempFileName());
		Application.platform = RuntimePlatform.Android;
		Scenes.Start();
		Run(1);
	}

	public static void Run(float seconds)
	{
		for (int frames = Mathf.RoundToInt(seconds / Time.deltaTime); frames > 0; frames--)
		{
			Engine.Step();
		}
	}

	/// <summary>Steps frames until done, for at most the given seconds of game time.</summary>
	public static bool RunUntil(Func<bool> done, float seconds)
	{
		for (int frames = Mathf.RoundToInt(seconds / Time.deltaTime); frames > 0 && !done(); frames--)
		{
			Engine.Step();
		}
		return done();
	}

	/// <summary>Steps frames while the notice file is read in the background, 10 ms of real time a try.</summary>
	public static bool Fetched(Func<bool> done, int tries = 1000)
	{
		for (; tries > 0 && !done(); tries--)
		{
			Engine.Step();
			System.Threading.Thread.Sleep(10);
		}
		return done();
	}

	/// <summary>A PlayerPrefs file holding the given KEY=value lines.</summary>
	public static string Prefs(params string[] lines)
	{
		string file = Path.GetTempFileName();
		File.WriteAllLines(file, lines);
		return file;
	}

	/// <summary>What the game prints on standard output (or error) while doing something.</summary>
	public static string Output(Action action, bool errors = false)
	{
		StringWriter text = new StringWriter();
		TextWriter old = errors ? Console.Error : Console.Out;
		if (errors) Console.SetError(text); else Console.SetOut(text);
		try
		{
			action();
		}
		finally
		{
			if (errors) Console.SetError(old); else Console.SetOut(old);
		}
		return text.ToString();
	}

	/// <summary>Gives Randomizer's shared generator a fixed seed, so that a run is the same every time.</summary>
	public static void Reseed(int seed)
	{
		typeof(Randomizer).GetField("random", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new System.Random(seed));
	}

	/// <summary>From play to the scoreboard: pause, abandon, and the ending's time.</summary>
	public static void Abandon()
	{
		Scenes.Click("HUDManager.PauseGame");
		Scenes.Click("MenuManager.AbandonGame");
		Run(2);
	}

	/// <summary>From the main menu into a run: StartGame, then SkipWarmup.</summary>
	public static void Fly()
	{
		Scenes.Click("MenuManager.StartGame");
		Scenes.Click("MenuManager.SkipWarmup");
	}
}
