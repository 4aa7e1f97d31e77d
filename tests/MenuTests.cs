/*
 * Checks the menu that each new Game opens on: which buttons, logo position and animations appear
 * for the prefs a test seeds, how New Game confirms, fades and loads the setup, and how Continue
 * rebuilds a saved board. Each test holds its Game in a using, so Dispose fails the test if any
 * logged line contains "Exception" and then deletes the prefs file.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu opens, a new game starts from it, a saved game continues.</summary>
public class MenuTests
{
	[Fact]
	public void FirstRunHidesContinueAndMovesTheLogo()
	{
		// No key=value lines are given, so the prefs file is written empty, as on a first run.
		using var game = new Game();
		Assert.Null(GameObject.Find("Continue"));
		Assert.Equal(new Vector2(0, -35).ToString(), GameObject.Find("logoText").GetComponent<RectTransform>().anchoredPosition.ToString());
		Assert.Contains("[sound] music0", game.All);
		Assert.Contains("[sound] music2", game.All);
		Assert.Equal(0.9f, AudioListener.volume);
	}

	[Fact]
	public void SavedGameShowsContinueWithItsEntryAndRestoresMuteAndVolume()
	{
		// Game tags "1" as an int entry and "0.4" as a float entry, by which parse succeeds first.
		using var game = new Game("player_Color=Blue", "tutorialStart=0", "mutedMusic=1", "s_volume=0.4");
		Assert.NotNull(GameObject.Find("Continue"));
		Assert.Contains("[animator] Continue: entry2", game.All);
		Assert.Equal(0f, GameObject.Find("music0").GetComponent<AudioSource>().volume);
		Assert.Equal(0.4f, AudioListener.volume);
	}

	/// <summary>
	/// The first two values are the expected Continue visibility and entry animation; the rest fill
	/// the params array as seeded prefs. Continue shows with a saved colour or tutorialStart 1, but
	/// the entry animation plays only with a saved colour.
	/// </summary>
	[Theory]
	[InlineData(false, false, "player_Color=none", "tutorialStart=0")]
	[InlineData(true, false, "player_Color=none", "tutorialStart=1")]
	[InlineData(true, true, "player_Color=Red", "tutorialStart=0")]
	public void MenuLayoutFollowsTheSavedKeys(bool continueShown, bool entryAnimation, params string[] prefs)
	{
		using var game = new Game(prefs);
		Assert.Equal(continueShown, GameObject.Find("Continue") != null);
		Assert.Equal(entryAnimation, game.All.Contains("Continue: entry2"));
		Assert.Equal(continueShown ? "(0.00, 0.00)" : "(0.00, -35.00)", GameObject.Find("logoText").GetComponent<RectTransform>().anchoredPosition.ToString());
	}

	[Fact]
	public void NewGameOverASavedGameAsksFirstThenFadesOutAndLoadsTheSetup()
	{
		using var game = new Game("player_Color=Blue", "tutorialStart=0");
		// With a colour saved, New Game opens a confirmation box first, and declining removes it.
		game.Do("button NewGame");
		Assert.True(GameObject.Find("confirmBox").activeSelf);
		game.Do("button ConfirmNO");
		Assert.Null(GameObject.Find("confirmBox"));
		// Half a second after confirming, input is off and the exit fade is under way; four more
		// seconds reach the setup with player_Color reset to none.
		game.Do("button NewGame", "button ConfirmOK", "wait 0.5");
		Assert.False(EventSystem.current.enabled);
		Assert.Contains("[animator] content: a_exit", game.Log);
		Assert.True(GameObject.Find("bgTRSP").GetComponent<Image>().color.a < 1f);
		game.Do("wait 4");
		Assert.Equal("kimble", Host.loadedScene);
		Assert.Equal("none", Game.Pref("player_Color"));
		Assert.NotNull(GameObject.Find("difficultySelection"));
	}

	[Fact]
	public void ContinueResumesTheSavedBoardTurnOpponentsAndLevel()
	{
		// Game.Track("Green", 8) gives 27 - (8 - 1 + 28) % 28 = 20 steps, which the steps
		// assertion below checks; Red stays "none", so no red pawns exist.
		using var game = Game.Saved("normal", "Green", "1,22,27;0,0,00;2,0,92;0,0,00", "0,0,00;" + Game.Track("Green", 8) + ";0,0,00;0,0,00", yellow: Game.Home);
		game.Do("button Continue", "wait 3.5");
		gameEngine engine = Game.Find<gameEngine>();
		Assert.Equal("node27", Game.Pawn("pBlue1").m_currentNode.name);
		Assert.Same(GameObject.Find("pBlue1"), GameObject.Find("node27").GetComponent<nodeCheck>().m_visitingPawn);
		Assert.Equal("goalB2", Game.Pawn("pBlue3").m_currentNode.name);
		Assert.Equal(20, Game.Pawn("pGreen2").m_stepsToFinishLine);
		Assert.Equal("pitY4", Game.Pawn("pYellow4").m_currentNode.name);
		Assert.Null(GameObject.Find("pRed1"));
		Assert.Equal(new[] { false, true, false, true }, engine.m_inGameOpponentsArray);
		Assert.Equal("normal", engine.difficulty);
		Assert.Equal(1, engine.m_currentTeamNumber);
		// Green is on turn, so the test waits for a computer roll line such as "4,Green," in the
		// log.
		game.Until(() => game.All.Contains(",Green,"));
	}
}
