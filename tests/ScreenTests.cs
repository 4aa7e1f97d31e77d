/*
 * Covers the screens around play: the nine-step tutorial and its click guard, the settings panel
 * with speed, volume and mute, a new game from the settings, layout and camera spots, and sounds.
 * Playing resumes an easy Blue-against-Green save and waits for the board; the tutorial tests
 * start from empty prefs so New Game enters the tutorial. TutorialText, HandShows and Settings
 * look their objects up on each use, so loops see the current state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The tutorial, the settings, new game from the settings, layout and camera, sounds.</summary>
public class ScreenTests
{
	static string TutorialText => GameObject.Find("tutText").GetComponent<Text>().text;
	static bool HandShows => Game.Find<tutorialTime>().m_UIhand.enabled;

	[Fact]
	public void TutorialStepsThroughNineClicksThenBlueRollsAgainstGreen()
	{
		using var game = new Game();
		game.Do("button NewGame", "wait 2");
		// With empty prefs the engine starts with tutorialStart 1.
		Assert.Equal(1, Game.Find<gameEngine>().tutorialStart);
		game.Until(() => HandShows);
		Assert.Equal("Welcome to Kimble!", TutorialText);
		// Each step takes two tutorialNext presses 1.5 seconds apart; the hand is awaited before
		// every step but the last, and pBlue1 reaches node28 by step 3.
		for (int step = 1; step <= 9; step++)
		{
			game.Do("button tutorialNext", "wait 1.5", "button tutorialNext");
			if (step < 9) game.Until(() => HandShows);
			if (step == 1) Assert.StartsWith("Aim of the game", TutorialText);
			if (step == 3) Assert.Equal(28, Game.Pawn("pBlue1").m_currentNodeNumber);
		}
		game.Do("wait 3");
		Assert.Null(GameObject.Find("tutorialContent"));
		Assert.Equal("node28", Game.Pawn("pBlue1").m_currentNode.name);
		Assert.Equal("node25", Game.Pawn("pBlue2").m_currentNode.name);
		Assert.Null(GameObject.Find("pRed1"));
		Assert.Equal("Green", Game.Pref("AI_1"));
		// The tutorial leaves Blue on node28 and node25: 27 - (28 - 22 + 28) % 28 = 21 and 27 -
		// (25 - 22) = 24 steps, as saved.
		Assert.Equal("1,21,28;1,24,25;0,0,00;0,0,00", Game.Pref("pawns_Blue"));
		Assert.Equal("easy", Game.Find<gameEngine>().difficulty);
		Assert.True(Game.PlayerToRoll);
		Assert.True(GameObject.Find("settingsButton").activeSelf);
	}

	[Fact]
	public void TutorialIgnoresClicksUntilTheHandShows()
	{
		using var game = new Game();
		game.Do("button NewGame", "wait 2");
		game.Until(() => HandShows);
		game.Do("button tutorialNext", "wait 1.5", "button tutorialNext");
		// The second press comes while the hand is hidden and does not advance past the first
		// step's text; while the hand shows, time runs below 0.15.
		Assert.False(HandShows);
		game.Until(() => HandShows);
		game.Do("wait 0.1");
		Assert.True(Time.timeScale < 0.15f);
		Assert.StartsWith("Aim of the game", TutorialText);
	}

	static Game Playing()
	{
		Game game = Game.Saved("easy", "Blue", Game.Home, Game.Home);
		game.Do("button Continue", "wait 3.5");
		return game;
	}

	static settingsHandler Settings => Game.Find<settingsHandler>();

	[Fact]
	public void SettingsPauseThenResumeAtTheChosenSpeedAndAreRestoredNextStart()
	{
		using var game = Playing();
		game.Do("button settingsButton");
		// Opening settings sets timeScale to 0 and a wait leaves it there; the first speed press
		// gives 2 and a select pitch of 1.35.
		Assert.Equal(0f, Time.timeScale);
		game.Do("wait 1");
		Assert.Equal(0f, Time.timeScale);
		game.Do("button speedButton", "slide volumeSlider 0.5", "button muteButton", "button closeButton");
		Assert.Equal(2f, Time.timeScale);
		Assert.Equal(1.35f, GameObject.Find("sound_pawn_select").GetComponent<AudioSource>().pitch);
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal(0f, GameObject.Find("music1").GetComponent<AudioSource>().volume);
		// Restart reruns the program on the same prefs file, so volume and mute are back at the
		// menu before Continue; unmuting sets music0 to 0.45.
		game.Restart();
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal(0f, GameObject.Find("music0").GetComponent<AudioSource>().volume);
		game.Do("button Continue", "wait 3.5", "button settingsButton");
		Assert.Equal("2", Settings.m_gameSpeedText.text);
		Assert.True(Settings.muteTexture.GetComponent<Image>().enabled);
		game.Do("button muteButton");
		Assert.Equal(0.45f, GameObject.Find("music0").GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void SpeedCyclesAndVolumeBands()
	{
		using var game = Playing();
		game.Do("button settingsButton");
		// Speed cycles 2, 4, then shows "1" while running at 1.5; the scale applies on close and
		// the label shows on reopening.
		foreach ((string shown, float scale) in new[] { ("2", 2f), ("4", 4f), ("1", 1.5f) })
		{
			game.Do("button speedButton", "button closeButton");
			Assert.Equal(scale, Time.timeScale);
			game.Do("button settingsButton");
			Assert.Equal(shown, Settings.m_gameSpeedText.text);
		}
		// 0.2 gives volume1 at width 26, 0.36 volume2 at 30, 0.71 volume3 at 32 and 0 volume0 at
		// 22, each saved as s_volume; the invariant culture keeps the decimal point in the
		// command.
		foreach ((float volume, string icon, float width) in new[] { (0.2f, "volume1", 26f), (0.36f, "volume2", 30f), (0.71f, "volume3", 32f), (0f, "volume0", 22f) })
		{
			game.Do("slide volumeSlider " + volume.ToString(System.Globalization.CultureInfo.InvariantCulture));
			Assert.Equal(icon, Settings.m_volumeIcon.sprite.name);
			Assert.Equal(width, Settings.m_volumeIcon.GetComponent<RectTransform>().sizeDelta.x);
			Assert.Equal(volume, PlayerPrefs.GetFloat("s_volume"));
		}
	}

	[Fact]
	public void NewGameFromTheSettingsAsksThenReloadsIntoTheTutorialOrTheSetup()
	{
		using var game = Playing();
		// newGameButton asks first, and confirmNo closes the window.
		game.Do("button settingsButton", "button newGameButton");
		Assert.NotNull(GameObject.Find("confirmationWindow"));
		game.Do("button confirmNo");
		Assert.Null(GameObject.Find("confirmationWindow"));
		// The tutorial choice resets player_Color to none and reloads into the tutorial, where
		// settingsButton can't be pressed; Restart and Continue reopen the tutorial.
		game.Do("button newGameTutorialButton", "button confirmYes", "wait 1");
		Assert.NotNull(GameObject.Find("tutorialContent"));
		Assert.Equal("none", Game.Pref("player_Color"));
		game.Do("wait 3", "button tutorialNext", "wait 1");
		game.Do("button settingsButton");
		Assert.Contains("No button 'settingsButton'", game.Log);
		game.Restart();
		game.Do("button Continue", "wait 2");
		Assert.NotNull(GameObject.Find("tutorialContent"));
		// With the settings button unavailable, the test calls openConfirmation(false) itself, and
		// confirming leaves the tutorial for the difficulty selection.
		Game.Find<settingsHandler>().openConfirmation(false);
		game.Do("button confirmYes", "wait 3");
		Assert.Null(GameObject.Find("tutorialContent"));
		Assert.NotNull(GameObject.Find("difficultySelection"));
	}

	[Fact]
	public void LayoutFollowsTheAspectRatioAndTheCameraMovesBetweenItsSpots()
	{
		using var game = new Game("tutorialStart=0", "player_Color=none");
		// At 1024 by 768 the layout is 4:3, placing settingsButton and playerIcon at x -325 and
		// 325, y 230.
		Screen.SetResolution(1024, 768, false);
		game.Do("button NewGame", "wait 2");
		Assert.Equal(new Vector3(-325, 230, 0), GameObject.Find("Canvas").transform.Find("settingsButton").localPosition);
		Assert.Equal(new Vector3(325, 230, 0), GameObject.Find("playerIcon").transform.localPosition);
		Assert.Contains("4:3", game.All);
		cameraAligner aligner = Game.Find<cameraAligner>();
		game.Do("wait 3");
		// Three seconds on, the camera is within 0.1 of spot 4 at a 65 field of view; precision 1
		// compares to one decimal place.
		Assert.Equal(65f, aligner.GetComponent<Camera>().fieldOfView, 1);
		Vector3 spot = aligner.m_camSpot[4].transform.position;
		Assert.True((aligner.transform.position - spot).magnitude < 0.1f);
		Assert.True((aligner.m_camPosTarget.transform.position - spot).magnitude < 1.4f);
		game.Do("button button_easy", "wait 1", "button button_blue", "wait 1", "button button_1opp");
		gameEngine engine = Game.Find<gameEngine>();
		Transform first = GameObject.Find("p" + engine.m_teamColorArray[engine.m_currentTeamNumber] + "1").transform;
		// Once colours are chosen, the target follower closes on the first pawn of the colour on
		// turn, and the view narrows to 60.
		float before = (aligner.m_targetFollower.transform.position - first.position).magnitude;
		game.Do("wait 1");
		Assert.True((aligner.m_targetFollower.transform.position - first.position).magnitude < before);
		game.Do("wait 1.5");
		Assert.Equal(60f, aligner.GetComponent<Camera>().fieldOfView, 1);
	}

	[Fact]
	public void EachTurnTheCameraLooksAtTheColoursHomeOrTheBoard()
	{
		using var game = Game.Saved("easy", "Blue", Game.Home, Game.Track("Green", 5) + ";0,0,00;0,0,00;0,0,00");
		game.Do("button Continue");
		game.Until(() => Game.PlayerToRoll);
		cameraAligner aligner = Game.Find<cameraAligner>();
		// On Blue's turn the camera target is spot 0; a 2 with all Blue pawns home passes the turn
		// to Green, and the target moves to spot 3.
		Assert.Equal(aligner.m_camSpot[0].transform.position, aligner.m_camPosTarget.transform.position);
		game.Lands(2);
		game.Until(() => Game.Find<gameEngine>().m_currentTeamNumber == 1);
		Assert.Equal(aligner.m_camSpot[3].transform.position, aligner.m_camPosTarget.transform.position);
	}

	[Fact]
	public void SoundsPlayByNameAcrossScenesByNumberUnderTheDomeAndOnButtonPresses()
	{
		// The prefs are written by hand; the soundHandler found at the menu must be the same
		// object once the board loads, and only one untagged object is named soundHandler.
		using var game = new Game("player_Color=Blue", "tutorialStart=0", "currentColor=Blue", "pawns_Blue=" + Game.Home, "pawns_Green=" + Game.Home, "pawns_Red=none", "pawns_Yellow=none", "AI_1=Green");
		soundHandler kept = Game.Find<soundHandler>();
		game.Do("button Continue");
		// Pressing Continue logs the button-down sound first, then button-up.
		Assert.Equal("[sound] sound_button_down", game.Log.Split('\n').First());
		Assert.Contains("[sound] sound_button_up", game.Log);
		game.Do("wait 3.5");
		Assert.Same(kept, Game.Find<soundHandler>());
		Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "soundHandler");
		Assert.Contains("[sound] music1", game.Log);
		game.Roll();
		// On the board the pop sound number falls in 0 to 8 or 24 to 40; \b keeps a longer number
		// such as 14 from matching on its first digit.
		Assert.Matches(@"\[sound\] popomatic(2[4-9]|3[0-9]|40|[0-8])\b", game.Log);
	}
}
