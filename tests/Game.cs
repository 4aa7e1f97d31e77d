using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the program as a player does, on a prefs file of the test's own, and types its commands.</summary>
public class Game : IDisposable
{
	readonly string m_prefs = Path.Combine(Path.GetTempPath(), "kimble-test-" + Guid.NewGuid() + ".prefs");
	int m_mark;

	/// <summary>Each "key=value" line is written to the prefs file first, as an earlier run would leave it.</summary>
	public Game(params string[] prefs)
	{
		File.WriteAllLines(m_prefs, prefs.Select(p =>
		{
			string[] kv = p.Split('=', 2);
			return (int.TryParse(kv[1], out _) ? "i" : float.TryParse(kv[1], out _) ? "f" : "s") + "\t" + kv[0] + "\t" + kv[1];
		}));
		Host.output = null;
		Program.Start(m_prefs);
	}

	/// <summary>A saved game against the given colours' computers, with the pawns as saved strings.</summary>
	public static Game Saved(string level, string current, string blue, string green, string red = "none", string yellow = "none", string extra = null)
	{
		string[] ai = new[] { ("Green", green), ("Red", red), ("Yellow", yellow) }.Where(c => c.Item2 != "none").Select(c => c.Item1).ToArray();
		var prefs = new[] { "tutorialStart=0", "player_Color=Blue", "currentColor=" + current, "AI_difficulty=" + level,
			"pawns_Blue=" + blue, "pawns_Green=" + green, "pawns_Red=" + red, "pawns_Yellow=" + yellow,
			"AI_1=" + (ai.Length > 0 ? ai[0] : "color"), "AI_2=" + (ai.Length > 1 ? ai[1] : "color"), "AI_3=" + (ai.Length > 2 ? ai[2] : "color") };
		return new Game(extra == null ? prefs : prefs.Append(extra).ToArray());
	}

	public const string Home = "0,0,00;0,0,00;0,0,00;0,0,00";

	/// <summary>The saved entry of a pawn of that colour on a track node: "1,steps,NN".</summary>
	public static string Track(string color, int node)
	{
		int start = new[] { 22, 1, 8, 15 }[Array.IndexOf(new[] { "Blue", "Green", "Red", "Yellow" }, color)];
		return "1," + (27 - (node - start + 28) % 28) + "," + node.ToString("00");
	}

	/// <summary>Starts the program again on the same prefs file, as a player reopening it.</summary>
	public void Restart() { Program.Start(m_prefs); }

	public Game Do(params string[] commands)
	{
		m_mark = Host.log.Count;
		foreach (string c in commands) Program.Command(c);
		return this;
	}

	/// <summary>The log since the last Do.</summary>
	public string Log => string.Join("\n", Host.log.Skip(m_mark));
	public string All => string.Join("\n", Host.log);

	public string Look() { Do("look"); return Log; }

	/// <summary>Pops the die from the dome and waits until its face is read and shown.</summary>
	public int Roll()
	{
		Do("press kupu_inside", "release kupu_inside");
		GameObject shown = Find<forcer>().m_diceNumberTextureTarget;
		Until(() => shown.GetComponent<Renderer>().enabled);
		return int.Parse(shown.GetComponent<TextMesh>().text);
	}

	/// <summary>The die settles on n: the game gets the reading that popoDice hands it after a roll.</summary>
	public void Lands(int n)
	{
		Find<forcer>().canPress = false;
		Find<gameEngine>().getDiceResult(n);
		Host.Frame();
	}

	public static bool PlayerToRoll => Find<gameEngine>() is gameEngine e && e.m_currentTeamNumber == e.m_playerTeamNumber && Find<forcer>().canPress;

	public static T Find<T>() where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	public static pawnHandler Pawn(string name) => GameObject.Find(name).GetComponent<pawnHandler>();
	public static string Pref(string key) => PlayerPrefs.GetString(key, "");

	/// <summary>Runs frames until the condition holds, failing after the given seconds.</summary>
	public void Until(Func<bool> condition, float seconds = 60)
	{
		for (float t = 0; !condition(); t += Host.FrameTime)
		{
			Assert.True(t < seconds, "timed out waiting; log:\n" + string.Join("\n", Host.log.Skip(Math.Max(0, Host.log.Count - 40))));
			Host.Frame();
		}
	}

	public void Dispose()
	{
		Assert.DoesNotContain("Exception", All);
		File.Delete(m_prefs);
	}
}
