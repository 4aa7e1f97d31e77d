/*
 * Drives games resumed from saved prefs and checks the board rules: setup choices, the dome die,
 * clicks on pawns and targets, captures, legal moves, computer choices, turn order, winning,
 * autosave and the easy level's steered sixes. Resumed seeds a save through Game.Saved, presses
 * Continue and waits 3.5 seconds, and the helpers Moves, Choice and After build on it by setting
 * engine fields directly and calling one game method. Pawn strings hold four comma entries in pawn
 * order, with Game.Track computing the entry for a track node and Game.Home putting all four in
 * the pit.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Setup, rolling, moving, computer players, turns, winning, autosave, easy help.</summary>
public class PlayTests
{
	/// <summary>
	/// Blue's first pawn on node05 has 27 - (5 - 22 + 28) % 28 = 16 steps; the other three stay in
	/// the pit.
	/// </summary>
	static readonly string BlueOn5 = Game.Track("Blue", 5) + ";0,0,00;0,0,00;0,0,00";

	static Game Resumed(string level, string current, string blue, string green, string red = "none", string yellow = "none")
	{
		Game game = Game.Saved(level, current, blue, green, red, yellow);
		game.Do("button Continue", "wait 3.5");
		return game;
	}

	[Fact]
	public void SetupChoosesLevelColourAndOpponents()
	{
		using var game = new Game("tutorialStart=0", "player_Color=none");
		game.Do("button NewGame", "wait 5");
		Transform strat = GameObject.Find("button_strat").transform;
		// Without unlocked_strategic the strategic button shows its grey sprite and an active
		// second child, and pressing it is refused in the log.
		Assert.Equal("stratButtGrey", strat.GetComponent<Image>().sprite.name);
		Assert.True(strat.GetChild(1).gameObject.activeSelf);
		game.Do("button button_strat");
		Assert.Contains("No button 'button_strat' can be pressed now.", game.Log);
		// The one-second waits separate the setup screens; green with two opponents puts three
		// colours on the board.
		game.Do("button button_normal", "wait 1", "button button_green", "wait 1", "button button_2opp", "wait 1");
		gameEngine engine = Game.Find<gameEngine>();
		string[] inPlay = engine.m_teamColorArray.Where(c => GameObject.Find("p" + c + "1") != null).ToArray();
		Assert.Equal(3, inPlay.Length);
		Assert.Contains("Green", inPlay);
		// The two computer colours are saved in board order as AI_1 and AI_2, and the unused AI_3
		// keeps "color", the filler Game.Saved also writes.
		Assert.Equal(inPlay.Where(c => c != "Green").ToArray(), new[] { Game.Pref("AI_1"), Game.Pref("AI_2") });
		Assert.Equal("color", Game.Pref("AI_3"));
		// The colour on turn after setup is one of the three in play; the test does not fix which.
		Assert.Contains(engine.m_teamColorArray[engine.m_currentTeamNumber], inPlay);
		Assert.Equal("normal", engine.difficulty);
	}

	[Fact]
	public void StrategicLevelIsOpenOnceUnlocked()
	{
		// Seeding unlocked_strategic as "unlocked" makes the strategic button pressable, and it
		// sets the "hard" difficulty.
		using var game = new Game("tutorialStart=0", "player_Color=none", "unlocked_strategic=unlocked");
		game.Do("button NewGame", "wait 5", "button button_strat");
		Assert.Equal("hard", Game.Find<gameEngine>().difficulty);
	}

	[Fact]
	public void PressAndReleaseOnTheDomePopsTheDieAndItsTopFaceIsShown()
	{
		using var game = Resumed("normal", "Blue", BlueOn5, Game.Home);
		Rigidbody die = GameObject.Find("PopoD6dice").GetComponent<Rigidbody>();
		float restY = die.position.y;
		// Releasing on a different object still pops the die upward, and afterwards the player is
		// still to roll.
		game.Do("press kupu_inside", "release pohjakuva");
		Assert.True(die.position.y > restY);
		Assert.True(Game.PlayerToRoll);
		int shown = game.Roll();
		// The pop plays one of popomatic14 to popomatic22.
		Assert.Matches(@"\[sound\] popomatic(1[4-9]|2[0-2])", game.All);
		GameObject[] sides = Game.Find<popoDice>().m_dicesides;
		// The face read is the side whose transform is highest, the engine's diceResult gets the
		// same number, and the die is at rest by then.
		Assert.Equal(sides.OrderBy(s => s.transform.position.y).Last().name, shown.ToString());
		Assert.Equal(shown, Game.Find<gameEngine>().diceResult);
		Assert.Equal(Vector3.zero, die.velocity);
	}

	[Fact]
	public void ADieThatNeverRestsIsReadAfterEightSeconds()
	{
		using var game = Resumed("normal", "Blue", BlueOn5, Game.Home);
		// With gravity off the die never settles: the failure message is absent four seconds after
		// the pop and present two seconds later, with a number still shown.
		Physics.gravity = Vector3.zero;
		game.Do("press kupu_inside", "release kupu_inside", "wait 4");
		Assert.DoesNotContain("COULDN'T GET DICE ROLL", game.Log);
		game.Do("wait 2");
		Assert.Contains("COULDN'T GET DICE ROLL", game.Log);
		Assert.True(Game.Find<forcer>().m_diceNumberTextureTarget.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void ClickingAPawnLiftsItAndItsTargetMovesItAndCapturesTheOpponent()
	{
		using var game = Resumed("normal", "Blue", BlueOn5, Game.Track("Green", 8) + ";0,0,00;0,0,00;0,0,00");
		// Lands(3) hands the engine the reading directly and skips the physical roll.
		game.Lands(3);
		// Look lists the objects open to a click; a first click on pBlue1 adds its target node08,
		// and a second click on the same pawn removes it again.
		Assert.Contains("open to a click: pBlue1\n", game.Look());
		game.Do("click pBlue1");
		Assert.Contains("open to a click: node08 pBlue1", game.Look());
		game.Do("click pBlue1");
		Assert.Contains("open to a click: pBlue1\n", game.Look());
		// Landing on node08, where pGreen1 stands, sends that pawn to pitG1 with status 0 and
		// empties node05; Blue's steps go from 16 to 27 - (8 - 22 + 28) % 28 = 13.
		game.Do("click pBlue1", "click node08", "wait 3");
		Assert.Contains("sound_pawn_move2", game.Log);
		Assert.Equal("node08", Game.Pawn("pBlue1").m_currentNode.name);
		Assert.Equal(13, Game.Pawn("pBlue1").m_stepsToFinishLine);
		pawnHandler eaten = Game.Pawn("pGreen1");
		Assert.Equal("pitG1", eaten.m_currentNode.name);
		Assert.Equal(0, eaten.m_status);
		Assert.Same(eaten.gameObject, GameObject.Find("pitG1").GetComponent<nodeCheck>().m_visitingPawn);
		Assert.Null(GameObject.Find("node05").GetComponent<nodeCheck>().m_visitingPawn);
	}

	[Fact]
	public void ASixBringsAPawnOutOfItsPitOntoTheStartNode()
	{
		using var game = Resumed("normal", "Blue", Game.Home, Game.Home);
		// A six lets pBlue1 leave the pit onto node22, Blue's start, where Game.Track gives 27 - 0
		// = 27 steps.
		game.Lands(6);
		game.Do("click pBlue1", "click node22", "wait 2");
		Assert.Equal(1, Game.Pawn("pBlue1").m_status);
		Assert.Equal(27, Game.Pawn("pBlue1").m_stepsToFinishLine);
		Assert.Equal(22, Game.Pawn("pBlue1").m_currentNodeNumber);
	}

	/// <summary>The moves the targeting finds for the colour on turn with the given roll.</summary>
	static string[] Moves(int roll, string blue, string green = Game.Home)
	{
		// Each call starts and disposes its own Game, so the exception check and prefs cleanup run
		// per case.
		using var game = Resumed("normal", "Blue", blue, green);
		// Setting diceResult and calling assignTargetMarkers skips the roll; each entry reads as
		// kind, starting node number and target.
		Game.Find<gameEngine>().diceResult = roll;
		targetingHandler targeting = Game.Find<targetingHandler>();
		targeting.assignTargetMarkers();
		return targeting.m_AI_moveArray.ToArray();
	}

	[Fact]
	public void TargetingRules()
	{
		// A 5 from node26 wraps round the track to node03, and a 3 from node20 ends in goalB2.
		Assert.Equal(new[] { "move,26,node03" }, Moves(5, Game.Track("Blue", 26) + ";0,0,00;0,0,00;0,0,00"));
		Assert.Equal(new[] { "move,20,goalB2" }, Moves(3, Game.Track("Blue", 20) + ";0,0,00;0,0,00;0,0,00"));
		// With a 2 only the goal pawn at 92 moves; the pawn on node21, saved as Game.Track("Blue",
		// 21) = "1,0,21", gets no entry, and a 4 from 91 has no move at all.
		Assert.Equal(new[] { "move,92,goalB4" }, Moves(2, Game.Track("Blue", 21) + ";2,0,92;0,0,00;0,0,00"));
		Assert.Equal(new[] { "move,91,goalB3" }, Moves(2, "2,0,91;0,0,00;0,0,00;0,0,00"));
		Assert.Empty(Moves(4, "2,0,91;0,0,00;0,0,00;0,0,00"));
		// node05 plus 3 would land on Blue's own pawn on node08, so only that pawn moves.
		Assert.Equal(new[] { "move,8,node11" }, Moves(3, BlueOn5.Replace(";0,0,00;0,0,00;0,0,00", ";" + Game.Track("Blue", 8) + ";0,0,00;0,0,00")));
		// A 6 moves node05 to node11 and also brings a pit pawn onto node22, where Green stands,
		// listed as "eat".
		Assert.Equal(new[] { "move,5,node11", "eat,0,node22" }, Moves(6, BlueOn5, Game.Track("Green", 22) + ";0,0,00;0,0,00;0,0,00"));
	}

	/// <summary>The pawn that the computer lifts for Green with the roll, on the level.</summary>
	static string Choice(string level, int roll, string green, string blue = Game.Home)
	{
		using var game = Resumed(level, "Blue", blue, green);
		gameEngine engine = Game.Find<gameEngine>();
		// Green is put on turn by hand; the chosen pawn is found as the Green pawn whose Animation
		// is playing.
		engine.m_currentTeamNumber = 1;
		engine.diceResult = roll;
		Game.Find<targetingHandler>().assignTargetMarkers();
		Game.Find<AI_move>().moveDecision(level);
		return string.Join(" ", engine.m_pawnGreen.Where(p => p.GetComponent<Animation>().isPlaying).Select(p => p.name));
	}

	[Fact]
	public void ComputerChoiceRules()
	{
		string greenOn5 = Game.Track("Green", 5) + ";0,0,00;0,0,00;0,0,00";
		// With a 6 and Green on node05, easy and normal lift pGreen2 from the pit; with Blue on
		// node11, reachable from node05 with 6, normal lifts pGreen1.
		Assert.Equal("pGreen2", Choice("easy", 6, greenOn5));
		Assert.Equal("pGreen2", Choice("normal", 6, greenOn5));
		Assert.Equal("pGreen1", Choice("normal", 6, greenOn5, Game.Track("Blue", 11) + ";0,0,00;0,0,00;0,0,00"));
		// Easy with a 3 lifts the track pawn, and hard with a 2 lifts pGreen1 rather than the pawn
		// at 91.
		Assert.Equal("pGreen1", Choice("easy", 3, greenOn5));
		Assert.Equal("pGreen1", Choice("hard", 2, greenOn5.Replace(";0,0,00;0,0,00;0,0,00", ";2,0,91;0,0,00;0,0,00")));
	}

	[Fact]
	public void ComputerRollsMovesAndPassesTheTurn()
	{
		string green = Game.Track("Green", 5) + ";0,0,00;0,0,00;0,0,00";
		using var game = Resumed("easy", "Green", Game.Home, green);
		// Green's computer rolls, moves and passes; by the player's turn a Green roll is logged,
		// Green's saved pawns differ and currentColor is Blue.
		game.Until(() => Game.PlayerToRoll);
		Assert.Matches(@"[1-6],Green,", game.All);
		Assert.NotEqual(green, Game.Pref("pawns_Green"));
		Assert.Equal("Blue", Game.Pref("currentColor"));
	}

	/// <summary>The team on turn after nextTurn, from the team and roll given, with Blue, Green and Yellow in play.</summary>
	static int After(int team, int roll)
	{
		// Red is left out, so teams 0, 1 and 3 play; checkForColor runs before nextTurn with no
		// delay, and the saved currentColor must match the new team.
		using var game = Resumed("normal", "Blue", Game.Home, Game.Home, yellow: Game.Home);
		gameEngine engine = Game.Find<gameEngine>();
		engine.m_currentTeamNumber = team;
		engine.diceResult = roll;
		Game.Find<currentColorHandler>().checkForColor();
		engine.StartCoroutine(engine.nextTurn(0));
		game.Do("wait 1.2");
		Assert.Equal(engine.m_teamColorArray[engine.m_currentTeamNumber], Game.Pref("currentColor"));
		return engine.m_currentTeamNumber;
	}

	[Fact]
	public void TurnOrderRules()
	{
		// A 6 keeps Blue on turn; otherwise the turn passes to the next team in play, skipping
		// team 2 and wrapping from 3 to 0.
		Assert.Equal(0, After(0, 6));
		Assert.Equal(1, After(0, 2));
		Assert.Equal(3, After(1, 2));
		Assert.Equal(0, After(3, 5));
	}

	/// <summary>
	/// Three Blue pawns sit in goal slots 92 to 94 and the fourth on node21, so a 1 takes it into
	/// goalB1.
	/// </summary>
	const string ThreeInGoal = "2,0,92;2,0,93;2,0,94;1,0,21";

	[Fact]
	public void FourPawnsInTheGoalWinAndBeatingThreeComputersUnlocksStrategic()
	{
		// Green, Red and Yellow all play, so this win beats three computers and writes
		// unlocked_strategic.
		using var game = Resumed("easy", "Blue", ThreeInGoal, Game.Home, Game.Home, Game.Home);
		game.Lands(1);
		game.Do("click pBlue4", "click goalB1", "wait 4");
		Assert.Contains("Blue is the winner. yay.", game.Log);
		Assert.Contains("[sound] sound_fanfare", game.Log);
		Assert.Equal("playerBlue", GameObject.Find("bigPlayerColor").GetComponent<Image>().sprite.name);
		Assert.False(GameObject.Find("lostText").GetComponent<Text>().enabled);
		Assert.Equal("unlocked", Game.Pref("unlocked_strategic"));
		// The board keeps turning after the win: its rotation differs a second later, with the
		// unlock sound played.
		Assert.True(Game.Find<cameraAligner>().winRotation);
		Quaternion turned = GameObject.Find("boardMaster").transform.rotation;
		game.Do("wait 1");
		Assert.Contains("[sound] sound_unlock", game.All);
		Assert.NotEqual(turned.y, GameObject.Find("boardMaster").transform.rotation.y);
		// The first burst grows past scale 1 and fades within half a second, then is destroyed
		// within four more; Unity's overloaded == reports a destroyed object as null, which
		// Assert.Null would not see.
		pumpum burst = GameObject.Find("winContent").GetComponentsInChildren<pumpum>().First();
		game.Do("wait 0.5");
		Assert.True(burst.transform.localScale.x > 1f && burst.targetImg.color.a < 1f);
		game.Do("wait 4");
		Assert.True(burst == null);
		Assert.Contains("[sound] sound_pum", game.Log);
	}

	[Fact]
	public void AFinishedGameWonByAComputerReopensOnTheWinScreenWithTheLostText()
	{
		// Green, a computer, already has all four pawns in goal, so Continue opens the win screen
		// with the lost text and leaves strategic locked.
		using var game = Resumed("easy", "Green", Game.Home, "2,0,91;2,0,92;2,0,93;2,0,94");
		Assert.Equal("playerGreen", GameObject.Find("bigPlayerColor").GetComponent<Image>().sprite.name);
		Assert.True(GameObject.Find("lostText").GetComponent<Text>().enabled);
		Assert.False(PlayerPrefs.HasKey("unlocked_strategic"));
	}

	[Fact]
	public void EveryTurnIsSavedAndARestartResumesThere()
	{
		using var game = Resumed("normal", "Blue", BlueOn5, Game.Home);
		game.Lands(3);
		game.Do("click pBlue1", "click node08", "wait 4");
		// The move is saved as Game.Track("Blue", 8) and the turn as Green; Restart reopens the
		// same prefs file and Continue rebuilds both.
		Assert.Equal(Game.Track("Blue", 8) + ";0,0,00;0,0,00;0,0,00", Game.Pref("pawns_Blue"));
		Assert.Equal("Green", Game.Pref("currentColor"));
		Assert.Equal("normal", Game.Pref("AI_difficulty"));
		game.Restart();
		game.Do("button Continue", "wait 3.5");
		Assert.Equal("node08", Game.Pawn("pBlue1").m_currentNode.name);
		Assert.Equal(1, Game.Find<gameEngine>().m_currentTeamNumber);
	}

	[Fact]
	public void EasyLevelSteersThePlayersDieToASixAfterTwoMisses()
	{
		// Seeds are tried until one gives the player two rolls without a six; a seed whose first
		// or second roll is a six is skipped, and the using disposes each Game on continue too.
		for (int seed = 1; seed < 20; seed++)
		{
			using var game = Game.Saved("easy", "Blue", Game.Home, Game.Home);
			// Seeding before Continue makes the rolls follow the seed.
			Random.InitState(seed);
			game.Do("button Continue", "wait 3.5");
			popoDice dice = Game.Find<popoDice>();
			if (game.Roll() == 6) continue;
			Assert.Equal(1, dice.noPlayerSixCount);
			game.Until(() => Game.PlayerToRoll);
			if (game.Roll() == 6) continue;
			Assert.Equal(2, dice.noPlayerSixCount);
			game.Until(() => Game.PlayerToRoll);
			// After two misses counted in noPlayerSixCount the third roll must be a six, and the
			// count returns to 0.
			Assert.Equal(6, game.Roll());
			Assert.Equal(0, dice.noPlayerSixCount);
			return;
		}
		Assert.Fail("no seed gave two misses");
	}
}
