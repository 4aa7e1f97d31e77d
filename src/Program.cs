using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: registers the two scenes, loads the menu and runs frames between the player's typed
/// commands (click, press, release, button, slide, wait, look, quit).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string prefs = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".kimble.prefs");
		Start(prefs);
		string line;
		while ((line = Console.ReadLine()) != null && Command(line)) { }
	}

	public static void Start(string prefsFile)
	{
		Host.Reset();
		PlayerPrefs.Open(prefsFile);
		Screen.SetResolution(1280, 720, false);
		Host.RegisterScene("menu", Scenes.Menu);
		Host.RegisterScene("kimble", Scenes.Kimble);
		SceneManager.LoadScene("menu");
		Host.Frame();
		Host.Frame();
	}

	/// <summary>Runs one command line; false on quit.</summary>
	public static bool Command(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		string arg = words.Length > 1 ? words[1] : "";
		GameObject target = GameObject.Find(arg);
		switch (words[0])
		{
			case "quit":
				return false;
			case "look":
				Look();
				return true;
			case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
				Host.Run(seconds);
				return true;
			case "click":
			case "press":
			case "release":
				if (target == null) Host.Log("Nothing named '" + arg + "' is on the screen.");
				Host.pointer = target;
				if (words[0] != "release") { Host.MouseDown(); Host.Frame(); }
				if (words[0] != "press") { Host.MouseUp(); Host.Frame(); }
				return true;
			case "button":
				Button button = target?.GetComponent<Button>();
				if (button == null || !button.Press()) Host.Log("No button '" + arg + "' can be pressed now.");
				Host.Frame();
				return true;
			case "slide":
				Slider slider = target?.GetComponent<Slider>();
				if (slider == null || !slider.IsInteractable() || words.Length < 3 || !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
					Host.Log("No slider '" + arg + "' can be moved to that now.");
				else slider.value = value;
				Host.Frame();
				return true;
			default:
				Host.Log("Commands: click NAME, press NAME, release NAME, button NAME, slide NAME VALUE, wait SECONDS, look, quit");
				return true;
		}
	}

	static IEnumerable<T> Visible<T>() where T : Component => Roots().SelectMany(r => r.GetComponentsInChildren<T>());

	static IEnumerable<GameObject> Roots()
	{
		var roots = new List<GameObject>();
		foreach (string name in new[] { "Canvas", "boardMaster" })
			if (GameObject.Find(name) is GameObject go) roots.Add(go);
		return roots;
	}

	/// <summary>Prints what the screen shows.</summary>
	static void Look()
	{
		var lines = new List<string> { "scene: " + Host.loadedScene + ", time scale " + Time.timeScale.ToString(CultureInfo.InvariantCulture) };
		gameEngine engine = UnityEngine.Object.FindObjectOfType(typeof(gameEngine)) as gameEngine;
		if (engine != null)
		{
			lines.Add("turn: " + engine.m_teamColorArray[engine.m_currentTeamNumber] + " (you play " + PlayerPrefs.GetString("player_Color", "none") + ", level " + engine.difficulty + ")");
			forcer popper = UnityEngine.Object.FindObjectOfType(typeof(forcer)) as forcer;
			if (popper.m_diceNumberTextureTarget.GetComponent<Renderer>().enabled)
				lines.Add("die: " + popper.m_diceNumberTextureTarget.GetComponent<TextMesh>().text);
			lines.Add("pawns: " + string.Join(", ", Visible<pawnHandler>().Select(p => p.name + " " + (p.m_currentNode == null ? "-" : p.m_currentNode.name))));
			var open = Visible<Collider>().Where(c => c.enabled && (c.tag == "b_pawns" || c.tag == "b_nodes")).Select(c => c.name).ToList();
			if (popper.canPress) open.Add("kupu_inside");
			lines.Add("open to a click: " + string.Join(" ", open));
			tutorialTime tutorial = UnityEngine.Object.FindObjectOfType(typeof(tutorialTime)) as tutorialTime;
			if (tutorial != null) lines.Add("tutorial: " + (tutorial.m_UIhand.enabled ? "the hand shows, press tutorialNext" : "playing"));
			Image winner = engine.winContent.transform.Find("bigPlayerColor").GetComponent<Image>();
			if (winner.sprite != null)
				lines.Add("win screen: " + winner.sprite.name.Replace("player", "") + " wins, " + engine.winContent.GetComponentsInChildren<pumpum>().Length + " fireworks");
		}
		settingsHandler settings = UnityEngine.Object.FindObjectOfType(typeof(settingsHandler)) as settingsHandler;
		if (settings != null && settings.m_settingsBG.activeInHierarchy)
			lines.Add("settings: speed " + settings.m_gameSpeedText.text + ", volume " + settings.m_vol.ToString(CultureInfo.InvariantCulture)
				+ " (" + settings.m_volumeIcon.sprite?.name + "), music " + (settings.muteTexture.GetComponent<Image>().enabled ? "muted" : "on"));
		lines.Add("buttons: " + string.Join(" ", Visible<Button>().Where(b => b.IsInteractable()).Select(b => b.name)));
		foreach (Text text in Visible<Text>().Where(t => t.enabled && t.text != "" && t.transform.parent.GetComponent<Button>() == null))
			lines.Add("text " + text.name + ": " + text.text);
		foreach (string l in lines) Host.Log(l);
	}
}
