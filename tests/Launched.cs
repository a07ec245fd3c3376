using System;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a new player: its own PlayerPrefs file, ads that fill, and nothing left running.
/// </summary>
public abstract class Launched {
	protected readonly StringWriter printed = new StringWriter();

	protected Launched() {
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"));
		Advertisement.fill = AdRequest.fill = true;
		Advertisement.result = ShowResult.Finished;
		Console.SetOut(printed);
	}

	/// <summary>Starts the program as a player does: a fresh launch into the Menu.</summary>
	protected void Launch() {
		Engine.Reset();
		Program.Launch();
	}

	/// <summary>Types each line into the start and returns what it shows after the last.</summary>
	protected static string Act(params string[] lines) {
		foreach (string line in lines)
			Program.Act(line);
		return Program.Show();
	}

	protected static T Find<T>() where T : Component => Object.FindObjectOfType<T>();
}
