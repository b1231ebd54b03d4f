using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh install before each scene, and what a test reads of the run.</summary>
public static class Engine
{
	public static void FreshInstall()
	{
		PlayerPrefs.DeleteAll();
		Player.Log.Clear();
		Application.OpenedURLs.Clear();
		WWW.Requests.Clear();
		WWW.Answers.Clear();
		AudioController.Playing.Clear();
		AudioController.Music = null;
	}

	/// <summary>How many times the run logged exactly that line.</summary>
	public static int Count(string line) { return Player.Log.Count(l => l == line); }
}
