// Test helper: a fresh world built by the start's own scenes, with its own PlayerPrefs file.
using System;
using System.IO;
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

	/// <summary>From the main menu into a run: StartGame, then SkipWarmup.</summary>
	public static void Fly()
	{
		Scenes.Click("MenuManager.StartGame");
		Scenes.Click("MenuManager.SkipWarmup");
	}
}
