using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Builds the "menu" and "kimble" scenes in code, as the Unity scene files would hold them: every object
/// that a script finds by name or tag or reaches through a public field, wired as the inspector would.
/// Art is a blank placeholder that only has a name.
/// </summary>
public static class Scenes
{
	static readonly string[] s_colors = { "Blue", "Green", "Red", "Yellow" };
	static readonly int[] s_startNodes = { 22, 1, 8, 15 };
	const float NodeY = -2.12f;

	static readonly string[] s_sounds = {
		"music0", "music1", "music2", "sound_button_down", "sound_button_up", "sound_random1", "sound_random2",
		"sound_pawn_select", "sound_pawn_select2", "sound_pawn_deselect", "sound_pawn_deselect2", "sound_pawn_eaten",
		"sound_pawn_move1", "sound_pawn_move2", "sound_pawn_move3", "sound_pawn_move4", "sound_pawn_move5", "sound_pawn_move6",
		"sound_fanfare", "sound_unlock", "sound_reroll", "sound_pum1", "sound_pum2", "sound_pum3", "sound_pum4" };

	static GameObject Make(string name, Transform parent, Vector3 position, params Type[] components)
	{
		var go = new GameObject(name, components);
		go.transform.SetParent(parent, false);
		go.transform.position = position;
		return go;
	}

	static GameObject UI(string name, Transform parent, params Type[] components)
	{
		Type[] all = new Type[components.Length + 1];
		all[0] = typeof(RectTransform);
		components.CopyTo(all, 1);
		var go = new GameObject(name, all);
		go.transform.SetParent(parent, false);
		return go;
	}

	static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

	static Text Label(string name, Transform parent, string text)
	{
		Text label = Add<Text>(UI(name, parent));
		label.text = text;
		return label;
	}

	/// <summary>A button with its label as child 0 and an Animator whose states sound the press.</summary>
	static GameObject Button(string name, Transform parent, string label, Action onClick)
	{
		GameObject go = UI(name, parent, typeof(Image));
		Add<Button>(go).onClick.AddListener(onClick);
		Add<Animator>(go).behaviours.Add(new AnimatorPlaySound());
		Label(name + "Text", go.transform, label);
		return go;
	}

	static Sprite[] Sprites(params string[] names) => Array.ConvertAll(names, n => new Sprite(n));

	static Transform Camera()
	{
		GameObject cam = Make("Main Camera", null, new Vector3(0, 6, -9), typeof(Camera));
		cam.tag = "MainCamera";
		return cam.transform;
	}

	/// <summary>The named sounds; the one made first is kept across scene loads and later ones destroy themselves.</summary>
	static void Sounds()
	{
		GameObject sounds = new GameObject("soundHandler");
		foreach (string s in s_sounds) Make(s, sounds.transform, Vector3.zero, typeof(AudioSource));
		Add<soundHandler>(sounds);
	}

	static inputLimiter InputLimiter()
	{
		GameObject events = new GameObject("EventSystem", typeof(EventSystem));
		inputLimiter limiter = Add<inputLimiter>(events);
		limiter.m_EventSystem = events.GetComponent<EventSystem>();
		return limiter;
	}

	public static void Menu()
	{
		Camera();
		Sounds();
		InputLimiter();
		menuHandler menu = Add<menuHandler>(new GameObject("menuHandler"));
		Transform canvas = UI("Canvas", null).transform;

		menu.m_bgTRSP = UI("bgTRSP", canvas, typeof(Image));
		menu.m_logoObj = UI("logo", canvas, typeof(Animator));
		foreach (string part in new[] { "logoText", "logoShadow", "logoPawn", "logoDice" }) UI(part, menu.m_logoObj.transform, typeof(Image));
		menu.m_content = UI("content", canvas, typeof(Animator));
		menu.m_contentButtonNewGame = Button("NewGame", menu.m_content.transform, "New game", menu.clickedNewGame);
		menu.m_contentButtonContinue = Button("Continue", menu.m_content.transform, "Continue", menu.clickedContinue);
		menu.m_confirmBox = UI("confirmBox", canvas);
		Label("confirmText", menu.m_confirmBox.transform, "Are you sure? This will erase earlier progress.");
		Button("ConfirmOK", menu.m_confirmBox.transform, "OK", menu.clickedConfirmOK);
		Button("ConfirmNO", menu.m_confirmBox.transform, "No", menu.clickedConfirmNO);
		menu.m_confirmBox.SetActive(false);
		menu.continueDisabledTex = new Sprite("continueDisabled");
	}

	static Vector3 OnRing(float radius, float node) =>
		new Vector3(radius * (float)Math.Cos(Math.PI / 2 - (node - 1) * Math.PI * 2 / 28), NodeY, radius * (float)Math.Sin(Math.PI / 2 - (node - 1) * Math.PI * 2 / 28));

	static GameObject Node(string name, Transform parent, Vector3 position, bool onBoard)
	{
		GameObject node = Make(name, parent, position, typeof(nodeCheck));
		if (!onBoard) return node;
		node.tag = "b_nodes";
		Add<CapsuleCollider>(node).enabled = false;
		return node;
	}

	public static void Kimble()
	{
		Transform cameraTransform = Camera();
		GameObject cam = cameraTransform.gameObject;
		gameEngine engine = Add<gameEngine>(cam);
		cameraAligner aligner = Add<cameraAligner>(cam);
		Sounds();
		inputLimiter limiter = InputLimiter();

		// The board: 28 track nodes clockwise, and per colour four pits, a goal lane and four pawns.
		GameObject master = new GameObject("boardMaster");
		Add<Collider>(Make("pohjakuva", master.transform, new Vector3(0, NodeY - 0.05f, 0)));
		for (int i = 1; i <= 28; i++) Node("node" + i.ToString("00"), master.transform, OnRing(4, i), true);
		engine.m_teamColorArray = (string[])s_colors.Clone();
		engine.m_inGameOpponentsArray = new bool[4];
		var pawns = new GameObject[4][];
		for (int c = 0; c < 4; c++)
		{
			string color = s_colors[c], initial = color.Substring(0, 1);
			int start = s_startNodes[c];
			var goals = new GameObject[4];
			pawns[c] = new GameObject[4];
			var materials = new[] { new Material(color), new Material(color + "Selected") };
			for (int s = 0; s < 4; s++)
			{
				goals[s] = Node("goal" + initial + (s + 1), master.transform, OnRing(3.2f - 0.6f * s, start - 0.5f), true);
				GameObject pit = Node("pit" + initial + (s + 1), master.transform, OnRing(5.4f + 0.6f * (s / 2), start - 0.6f + 0.8f * (s % 2)), false);
				GameObject pawn = Make("p" + color + (s + 1), master.transform, pit.transform.position + new Vector3(0, 0.21f, 0),
					typeof(CapsuleCollider), typeof(MeshRenderer), typeof(Animation), typeof(Halo));
				pawn.tag = "b_pawns";
				pawn.GetComponent<CapsuleCollider>().enabled = false;
				pawn.GetComponent<MeshRenderer>().material = materials[0];
				pawn.GetComponent<Halo>().enabled = false;
				pawnHandler handler = Add<pawnHandler>(pawn);
				handler.m_pawnMaterialsBGRY = materials;
				handler.m_currentNode = pit;
				pit.GetComponent<nodeCheck>().m_visitingPawn = pawn;
				pawns[c][s] = pawn;
			}
			GameObject startNode = GameObject.Find("node" + start.ToString("00"));
			switch (c)
			{
				case 0: engine.m_pawnBlue = pawns[c]; engine.m_goalNodeBlue = goals; engine.m_startNodeBlue = startNode; break;
				case 1: engine.m_pawnGreen = pawns[c]; engine.m_goalNodeGreen = goals; engine.m_startNodeGreen = startNode; break;
				case 2: engine.m_pawnRed = pawns[c]; engine.m_goalNodeRed = goals; engine.m_startNodeRed = startNode; break;
				default: engine.m_pawnYellow = pawns[c]; engine.m_goalNodeYellow = goals; engine.m_startNodeYellow = startNode; break;
			}
		}

		// The pop-o-matic dome and its die; opposite faces sum to 7 and "6" is up at Euler(0, 0, 90).
		GameObject die = Make("PopoD6dice", null, new Vector3(0, -1.5f, 0), typeof(Rigidbody));
		die.GetComponent<Rigidbody>().mass = 0.5f;
		Add<Collider>(die).material.bounciness = 0.5f;
		var faces = new[] { new Vector3(-0.3f, 0, 0), new Vector3(0, 0, 0.3f), new Vector3(0, 0.3f, 0), new Vector3(0, -0.3f, 0), new Vector3(0, 0, -0.3f), new Vector3(0.3f, 0, 0) };
		popoDice dice = Add<popoDice>(die);
		dice.m_dicesides = new GameObject[6];
		for (int f = 0; f < 6; f++) dice.m_dicesides[f] = Make((f + 1).ToString(), die.transform, die.transform.position + faces[f]);
		GameObject kupu = Make("kupu", null, new Vector3(0, -1.2f, 0));
		kupu.tag = "kupu";
		Add<Collider>(Make("kupu_inside", kupu.transform, kupu.transform.position));
		Add<Collider>(Make("kupu_outside", kupu.transform, kupu.transform.position));
		forcer popper = Add<forcer>(new GameObject("forcer"));
		popper.m_bottomCollider = Make("kupu_bottom", null, new Vector3(0, -1.8f, 0), typeof(Collider));
		popper.m_dice = die;
		popper.m_diceNumberTextures = Array.ConvertAll(new[] { 1, 2, 3, 4, 5, 6 }, n => new Texture("dice" + n));
		popper.m_diceNumberTextureTarget = Make("diceNumber", null, new Vector3(0, -0.5f, 1.5f), typeof(TextMesh), typeof(MeshRenderer));
		Make("diceNumberShadow", popper.m_diceNumberTextureTarget.transform, new Vector3(0.02f, -0.52f, 1.52f), typeof(TextMesh), typeof(MeshRenderer));
		foreach (MeshRenderer shown in popper.m_diceNumberTextureTarget.GetComponentsInChildren<MeshRenderer>()) shown.enabled = false;
		engine.m_readyToRollCircle = new GameObject("diceCircle");
		Make("circleMesh", Make("circle", engine.m_readyToRollCircle.transform, Vector3.zero).transform, Vector3.zero, typeof(MeshRenderer));

		// The camera's spots around the board, the target it drifts to and the point it looks at.
		aligner.m_masterOBJ = master;
		aligner.m_camPosTarget = Make("camPosTarget", null, cameraTransform.position);
		Add<MovingDecal>(aligner.m_camPosTarget);
		aligner.m_targetFollower = Make("camTargetFollower", null, Vector3.zero);
		aligner.m_camSpot = new GameObject[14];
		Transform spots = new GameObject("camSpots").transform;
		for (int i = 0; i < 14; i++)
			aligner.m_camSpot[i] = Make("camSpot" + i, spots, i < 8 ? OnRing(9, i * 3.5f + 1) + new Vector3(0, 8, 0) : new Vector3(0, 4 + i * 0.5f, -6));
		aligner.m_gameEngine = engine;
		aligner.m_forcer = popper;

		targetingHandler targeting = Add<targetingHandler>(new GameObject("targetingHandler"));
		targeting.m_targetMarkers = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			targeting.m_targetMarkers[i] = Make("targetMarker" + (i + 1), targeting.transform, Vector3.zero);
			Make("markerMesh", targeting.m_targetMarkers[i].transform, Vector3.zero, typeof(MeshRenderer));
		}
		Add<currentColorHandler>(new GameObject("currentColorHandler"));
		Add<AI_move>(new GameObject("AI_move"));
		GameObject popomatic = new GameObject("soundPlayerPopomatic");
		for (int i = 0; i < 45; i++) Make("popomatic" + i, popomatic.transform, Vector3.zero, typeof(AudioSource));
		Add<soundPlayerPopomatic>(popomatic);

		// The screen: the player icon, the settings, the game setup panels and the win screen.
		Transform canvas = UI("Canvas", null).transform;
		settingsHandler settings = Add<settingsHandler>(new GameObject("settingsHandler"));
		settings.m_playerIcon = UI("playerIcon", canvas);
		engine.m_playerGlow = UI("playerGlow", settings.m_playerIcon.transform, typeof(Image));
		engine.m_playerImg = Add<Image>(UI("playerImg", settings.m_playerIcon.transform));
		engine.m_hourglass = UI("hourglass", settings.m_playerIcon.transform, typeof(Image));
		engine.m_playerImageColors = Sprites("playerBlue", "playerGreen", "playerRed", "playerYellow");
		settings.m_settingsButton = Button("settingsButton", canvas, "Settings", settings.openSettings);
		settings.m_settingsButton.SetActive(false);
		GameObject bg = settings.m_settingsBG = UI("settingsBG", canvas);
		Add<Slider>(UI("volumeSlider", bg.transform)).onValueChanged.AddListener(settings.slideVolume);
		settings.m_volumeIcon = Add<Image>(UI("volumeIcon", bg.transform));
		settings.m_volIcons = Sprites("volume0", "volume1", "volume2", "volume3");
		settings.m_gameSpeedText = Button("speedButton", bg.transform, "1", settings.nextSpeed).transform.GetChild(0).GetComponent<Text>();
		settings.muteTexture = UI("muteTexture", Button("muteButton", bg.transform, "Music", settings.toggleMusicMute).transform, typeof(Image));
		Button("closeButton", bg.transform, "Close", settings.closeSettings);
		Button("newGameButton", bg.transform, "New game", () => settings.openConfirmation(false));
		Button("newGameTutorialButton", bg.transform, "New game with tutorial", () => settings.openConfirmation(true));
		bg.SetActive(false);
		settings.m_confirmationWindow = UI("confirmationWindow", canvas);
		Label("confirmationText", settings.m_confirmationWindow.transform, "Start a new game? The current game will be lost.");
		Button("confirmYes", settings.m_confirmationWindow.transform, "Yes", engine.startNewGame);
		Button("confirmNo", settings.m_confirmationWindow.transform, "No", settings.closeConfirmation);
		settings.m_confirmationWindow.SetActive(false);

		engine.m_difficultySelectionObj = UI("difficultySelection", canvas);
		Button("button_easy", engine.m_difficultySelectionObj.transform, "Easy", () => engine.difficultyChosen("easy"));
		Button("button_normal", engine.m_difficultySelectionObj.transform, "Normal", () => engine.difficultyChosen("normal"));
		UI("lock", Button("button_strat", engine.m_difficultySelectionObj.transform, "Strategic", () => engine.difficultyChosen("hard")).transform, typeof(Image));
		engine.m_difficultySelectionObj.SetActive(false);
		engine.stratButtRed = new Sprite("stratButtRed");
		engine.stratButtGrey = new Sprite("stratButtGrey");
		engine.m_colorSelectionObj = UI("colorSelection", canvas);
		foreach (string color in s_colors)
		{
			GameObject colorButton = null;
			colorButton = Button("button_" + color.ToLowerInvariant(), engine.m_colorSelectionObj.transform, color, () => engine.colorChosen(colorButton));
		}
		engine.m_colorSelectionObj.SetActive(false);
		engine.m_opponentSelectionObj = UI("opponentSelection", canvas);
		for (int n = 1; n <= 3; n++)
		{
			int amount = n;
			Button("button_" + n + "opp", engine.m_opponentSelectionObj.transform, n.ToString(), () => engine.opponentAmountSelection(amount));
		}
		engine.m_opponentSelectionObj.SetActive(false);

		engine.winContent = UI("winContent", canvas);
		startPumpum fireworks = Add<startPumpum>(engine.winContent);
		GameObject big = UI("bigPlayerColor", engine.winContent.transform, typeof(Image), typeof(Animator));
		Label("lostText", big.transform, "You lost!").enabled = false;
		UI("textBGBar", engine.winContent.transform, typeof(Animator));
		UI("crown", engine.winContent.transform, typeof(Animator));
		UI("unlockedBG", engine.winContent.transform, typeof(Animator));
		GameObject prefabs = UI("prefabs", null);
		prefabs.SetActive(false);
		fireworks.pum = UI("pum", prefabs.transform);
		Add<pumpum>(fireworks.pum).targetImg = Add<Image>(fireworks.pum);

		// The tutorial: its props on the board and its content on the screen.
		GameObject tutorialObj = new GameObject("tutorialTime");
		tutorialTime tutorial = Add<tutorialTime>(tutorialObj);
		tutorial.m_tutDice = Make("tutDice", tutorialObj.transform, new Vector3(2, -1, 2), typeof(Animator));
		Make("tutDiceMesh", tutorial.m_tutDice.transform, new Vector3(2, -1, 2), typeof(MeshRenderer));
		tutorial.m_tutPawns = new[] { Make("tutPawn", tutorialObj.transform, new Vector3(-2, -1, 2), typeof(Animator)) };
		tutorial.m_tutArrowLong = Make("tutArrowLong", tutorialObj.transform, OnRing(4, 25) + new Vector3(0, 0.5f, 0), typeof(MeshRenderer));
		tutorial.m_tutArrow = Make("tutArrow", tutorialObj.transform, OnRing(4, 24) + new Vector3(0, 0.5f, 0), typeof(MeshRenderer));
		tutorial.m_tutDenied = Make("tutDenied", tutorialObj.transform, OnRing(4, 25) + new Vector3(0, 1, 0), typeof(MeshRenderer));
		tutorial.m_tutAccepted = Make("tutAccepted", tutorialObj.transform, OnRing(4, 24) + new Vector3(0, 1, 0), typeof(MeshRenderer));
		tutorial.m_camTargets = Make("tutCamTargets", tutorialObj.transform, Vector3.zero).transform;
		Make("tutCamTarget", tutorial.m_camTargets, new Vector3(0, -1, 3));
		tutorial.m_bluePawns = pawns[0];
		tutorial.m_greenPawns = pawns[1];
		tutorial.m_redPawns = pawns[2];
		tutorial.m_yellowPawns = pawns[3];
		tutorial.m_UItutorialContent = UI("tutorialContent", canvas);
		tutorial.m_tutText = Label("tutText", tutorial.m_UItutorialContent.transform, "").gameObject;
		tutorial.m_UIhourglass = Add<Image>(UI("tutHourglass", tutorial.m_UItutorialContent.transform));
		tutorial.m_UIhand = Add<Image>(UI("tutHand", tutorial.m_UItutorialContent.transform));
		tutorial.m_UIaccept = Add<Image>(UI("tutAccept", tutorial.m_UItutorialContent.transform));
		Button("tutorialNext", tutorial.m_UItutorialContent.transform, "Next", tutorial.buttonPress);
		tutorial.m_gameEngine = engine;
		tutorial.m_cameraAligner = aligner;
		tutorial.m_settings = settings;

		aspectRatioHandler aspect = Add<aspectRatioHandler>(new GameObject("aspectRatioHandler"));
		aspect.m_settingsButton = settings.m_settingsButton;
		aspect.m_playerIcon = settings.m_playerIcon;
		engine.m_inputLimiter = limiter;
		engine.m_cameraAligner = aligner;
	}
}
