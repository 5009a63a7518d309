using System;
using System.Collections.Generic;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The player run in-process on a save folder of its own, optionally starting from saved PlayerPrefs.
public sealed class Game : IDisposable
{
	/// <summary>
	/// Output builds up over the whole game; Run returns only what each call added.
	/// </summary>
	readonly StringWriter m_Out = new StringWriter();
	readonly GamePlayer m_Player;
	/// <summary>
	/// Each game gets a fresh folder, so tests never share a save.
	/// </summary>
	public readonly string save = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	public Game(Dictionary<string, int> prefs = null)
	{
		Directory.CreateDirectory(save);
		// With no prefs no file is written, and the game boots as on a first launch.
		if (prefs != null)
		{
			var lines = new List<string>();
			foreach (var pair in prefs) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(Path.Combine(save, "PlayerPrefs.txt"), lines);
		}
		m_Player = new GamePlayer(m_Out);
		m_Player.Boot(save);
	}

	// Runs the commands and returns what the player printed meanwhile.
	public string Run(string commands)
	{
		// Taken before the run so earlier output is left out.
		int start = m_Out.ToString().Length;
		m_Player.Run(commands);
		return m_Out.ToString().Substring(start);
	}

	// The game started again on the same save, as a new process would.
	public void Restart() => m_Player.Boot(save);

	// Into the level at map node N the way a player goes, from the map; the save must have reached that node.
	public string EnterLevel(int node)
	{
		// Lets the launch finish before the map is loaded directly.
		Run("wait 3");
		Loading.Create("MapPage", 0);
		return Run("wait 1.5\nclick MapView/RoadLvs/L" + node + "\nwait 5");
	}

	public static T Find<T>(string path) => GameObject.Find(path).GetComponent<T>();

	public void Dispose()
	{
		// Any engine error logged during the test fails it here.
		Assert.Equal(0, Engine.errorCount);
		Directory.Delete(save, true);
	}
}
