/*
 * Runs a four-colour board game in which one human plays against computer teams. On scene start it
 * either runs the tutorial, rebuilds a game saved in PlayerPrefs, or leads the player through
 * difficulty, colour and opponent-count menus. Turns run as coroutines: player_turn or ai_turn
 * waits until getDiceResult sets the dice handshake, and nextTurn saves the board, checks for a
 * winner, grants a second roll on a six and otherwise passes play to the next team in play. The
 * team numbers 0 to 3 index m_teamColorArray, the four pawn arrays and m_playerImageColors
 * together, so all of them must use the same colour order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class gameEngine : MonoBehaviour 
{
	/// <summary>
	/// Each colour's pawns are indexed 0 to 3; loadGame and saveGame read exactly four entries from
	/// each array.
	/// </summary>
	public GameObject[] m_pawnBlue;
	public GameObject[] m_pawnGreen;
	public GameObject[] m_pawnRed;
	public GameObject[] m_pawnYellow;
	[Space(10)]
	public GameObject m_startNodeBlue;
	public GameObject m_startNodeGreen;
	public GameObject m_startNodeRed;
	public GameObject m_startNodeYellow;
	[Space(10)]
	public GameObject[] m_goalNodeBlue;
	public GameObject[] m_goalNodeGreen;
	public GameObject[] m_goalNodeRed;
	public GameObject[] m_goalNodeYellow;
	[Space(10)]
	public int m_currentTeamNumber; //keep track of the current player turn. 0,1,2 or 3
	public int m_playerTeamNumber;
	public string[] m_teamColorArray; //current player color sequence; Blue,Green,Red,Yellow or whatever it is.
	/// <summary>
	/// Indexed by team number and true only for computer-controlled teams in play; nothing here
	/// sets the player's own index to true.
	/// </summary>
	public bool[] m_inGameOpponentsArray;
	[Space(5)]
	public GameObject m_playerGlow;
	public Image m_playerImg;
    public Sprite[] m_playerImageColors;
	public GameObject m_hourglass;
	[Space(10)]
	public GameObject m_readyToRollCircle; //"DICE CIRCLE" holding the next circle before ready to roll.
	public GameObject m_currentPawn; //to hold currently selected pawn clicked by human user 
	private string clickedName;
	/// <summary>
	/// Gates the raycast click handling in Update; it is set to false while a pawn moves and
	/// restored two seconds later by enableClicking.
	/// </summary>
	private bool m_ableToClick;
	[Space(10)]
	public GameObject m_difficultySelectionObj;
	public GameObject m_colorSelectionObj;
	public GameObject m_opponentSelectionObj;
	[Space(5)]
	public string difficulty;
	[Space(10)]
	public int tutorialStart;
	[Space(10)]
	bool receivedDiceResult;
	/// <summary>
	/// Also read by nextTurn, where a 6 gives the same team another roll.
	/// </summary>
	public int diceResult;
	[Space(20)]
	public GameObject winContent;
	[Space(20)]
	public Sprite stratButtRed;
	public Sprite stratButtGrey;
	[Space(20)]
	public inputLimiter m_inputLimiter;
	private forcer m_forcer;
	public cameraAligner m_cameraAligner;
	private targetingHandler m_targetingHandler;
	private currentColorHandler m_currentColorHandler;
    private AI_move m_AI_move;
    private settingsHandler m_settings;
    private tutorialTime m_tutorialTime;

    private void Start()
    {
        iTween.Stop();
        m_forcer = FindObjectOfType(typeof(forcer)) as forcer;
        m_settings = FindObjectOfType(typeof(settingsHandler)) as settingsHandler;
        m_cameraAligner = FindObjectOfType(typeof(cameraAligner)) as cameraAligner;
        m_inputLimiter = FindObjectOfType(typeof(inputLimiter)) as inputLimiter;
        m_targetingHandler = FindObjectOfType(typeof(targetingHandler)) as targetingHandler;
        m_currentColorHandler = FindObjectOfType(typeof(currentColorHandler)) as currentColorHandler;
        m_AI_move = FindObjectOfType(typeof(AI_move)) as AI_move;
        m_tutorialTime = FindObjectOfType(typeof(tutorialTime)) as tutorialTime;

        m_ableToClick = true;
        m_playerImg.enabled = false;
        m_playerGlow.GetComponent<Image>().enabled = false;
        m_hourglass.GetComponent<Image>().enabled = false;
        for (int i = 0; i < 4; i++)
        {
            m_targetingHandler.m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(false);
        }
        // Hides the mesh under the dice circle until a human turn re-enables it.
        m_readyToRollCircle.transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().enabled = false;

        soundHandler.stopSound("music0");
        soundHandler.stopSound("music2");
        soundHandler.playSound("music0", 0);
        soundHandler.playSound("music1", 0);

        // Both keys are written by this class: saveGame writes the difficulty, and startNewGame
        // and startPlayerTurn write the tutorial flag.
        difficulty = PlayerPrefs.GetString("AI_difficulty", "easy");
        tutorialStart = PlayerPrefs.GetInt("tutorialStart", 1);

        // A value of 1 returns early, so neither a game load nor the dice rotation at the bottom
        // of Start happens while the tutorial runs.
        if (tutorialStart == 1)
        {
            m_tutorialTime.toggleTutorialActive(true);
            m_tutorialTime.changeState(0);
            return;
        }
        else
        {
            m_tutorialTime.toggleTutorialActive(false);
            m_settings.m_settingsButton.SetActive(true);
            // startNewGame writes "none" here, so a restarted scene goes to the menus, while any
            // saved colour means a saved game can be loaded.
            if (PlayerPrefs.GetString("player_Color", "none") != "none")
            {
                // Reads the AI_1, AI_2, ... keys written by opponentAmountSelection; "color" is
                // the unused marker. Each saved colour name is matched to its team index and
                // flagged as an opponent.
                for (int i = 1; i < m_inGameOpponentsArray.Length; i++)
                {
                    if (PlayerPrefs.GetString("AI_" + i, "color") != "color")
                    {
                        print("Found Enemy: AI_" + i + " --> " + PlayerPrefs.GetString("AI_" + i, "color"));
                        for (int j = 0; j < m_teamColorArray.Length; j++)
                        {
                            if (PlayerPrefs.GetString("AI_" + i, "color") == m_teamColorArray[j])
                            {
                                m_inGameOpponentsArray[j] = true;
                                break;
                            }
                        }
                    }
                }

                m_settings.m_playerIcon.SetActive(true);

                StartCoroutine(loadGame());
            }
            else
            {
                newGame();
            }
        }

        // Turns the dice model to one of four preset orientations, chosen at random; Range(0, 4)
        // yields 0 to 3, and 0 falls to the default case.
        int random = Random.Range(0, 4);
        Vector3 rot = new Vector3(0, 0, 0);
        switch (random)
        {
            default:
                rot = new Vector3(0, 0, 0);
                break;
            case 1:
                rot = new Vector3(180, 90, 0);
                break;
            case 2:
                rot = new Vector3(270, 180, 90);
                break;
            case 3:
                rot = new Vector3(90, 0, 90);
                break;
        }
        GameObject.Find("PopoD6dice").transform.Rotate(rot);
    }

	public void startNewGame()
	{
        iTween.Stop();

        // The flag is stored before the scene reloads because Start reads it back to choose
        // between the tutorial and a normal game.
        if (m_settings.ngStartTutorial)
        {
			PlayerPrefs.SetInt("tutorialStart", 1);
        }
        else
        {
            PlayerPrefs.SetInt("tutorialStart", 0);
        }

        m_forcer.m_popoDice.noPlayerSixCount = 0;
		
		// Forces the reloaded scene's Start into newGame instead of loadGame.
		PlayerPrefs.SetString("player_Color", "none");

		SceneManager.LoadScene("kimble");
	}

	public IEnumerator loadGame()
	{
		// Dice pressing stays off until a turn starts; player_turn turns it back on.
		m_forcer.canPress = false;

		m_cameraAligner.enableIdleCam();
		m_cameraAligner.alignCamera(1, GameObject.Find("pohjakuva").transform.position, 2.5f);
		m_cameraAligner.changeFOV(60, 3);

        // Waits one frame before touching pawns and nodes.
        yield return null;

		bool winnerFound = false;
		string winnerString = string.Empty;

		// Pairs m_teamColorArray[j] with a fixed pawn array (0 blue, 1 green, 2 red, 3 yellow), so
		// that colour array must follow the same order.
		for (int j = 0; j < 4; j++)
		{
			string colorString = m_teamColorArray[j];

			GameObject[] pawns = new GameObject[4];
			switch (j)
			{
				default:
					pawns = m_pawnBlue;
					break;
				case 1:
					pawns = m_pawnGreen;
					break;
				case 2:
					pawns = m_pawnRed;
					break;
				case 3:
					pawns = m_pawnYellow;
					break;
			}

			int finishCount = 0;
			string savedPawns = PlayerPrefs.GetString("pawns_" + colorString, "none");
			// Saved format from saveGame: one "status,steps,node" entry per pawn, joined by ';'.
			string[] pawnEntries = savedPawns.Split(';');

			for (int i = 0; i < 4; i++)
			{
				GameObject tempPawn = pawns[i];
				// Inactive pawns are skipped, which leaves colours removed from play untouched.
				if (tempPawn.activeInHierarchy)
				{
					if (savedPawns != "none")
					{	
						// Entry i is applied to pawn i of the array.
						string[] pawnFields = pawnEntries[i].Split(',');
						int status = int.Parse(pawnFields[0]);
						int steps = int.Parse(pawnFields[1]);
						int index = int.Parse(pawnFields[2]);
						pawnHandler tempHandler = tempPawn.GetComponent<pawnHandler>();
						tempHandler.m_status = status;
						tempHandler.m_stepsToFinishLine = steps;
						tempHandler.m_currentNodeNumber = index;
						GameObject tempNode = null;

						// Home pawns go back to their pit, named "pit" + first letter of the
						// colour + pawn number, e.g. Red pawn 0 becomes "pitR1".
						if (status == pawnHandler.m_statusTYPE.atHome)
						{
							tempNode = GameObject.Find("pit" + colorString.Substring(0, 1) + (i + 1).ToString());
							tempHandler.m_currentNode = tempNode;
							tempNode.GetComponent<nodeCheck>().m_visitingPawn = tempPawn;
						}
						else if (status == pawnHandler.m_statusTYPE.onTrack)
						{
							// Uses the saved node text as is, so the zero padding from saveGame
							// carries into the name: node 7 is saved as "07" and looked up as
							// "node07". The pit is cleared because the pawn has left it.
							tempNode = GameObject.Find("node" + pawnFields[2]);
							tempHandler.m_currentNode = tempNode;
							tempNode.GetComponent<nodeCheck>().m_visitingPawn = tempPawn;
							GameObject.Find("pit" + colorString.Substring(0, 1) + (i + 1).ToString()).GetComponent<nodeCheck>().m_visitingPawn = null;
						}
						else if (status == 2)
						{
							// Status 2 counts as finished, the same value nextTurn counts when it
							// checks for a win; four finished pawns mark that colour as the
							// winner.
							finishCount++;
							// Goal node names use the saved node number minus 90, e.g. Blue at
							// node 92 resolves to "goalB2".
							tempNode = GameObject.Find("goal" + colorString.Substring(0, 1) + (index - 90).ToString());
							tempHandler.m_currentNode = tempNode;
							tempNode.GetComponent<nodeCheck>().m_visitingPawn = tempPawn;
							GameObject.Find("pit" + colorString.Substring(0, 1) + (i + 1).ToString()).GetComponent<nodeCheck>().m_visitingPawn = null;
						}

						// Pawns sit 0.21 units above their node.
						tempPawn.transform.position = tempNode.transform.position + new Vector3(0, 0.21f, 0);
					}
					else
					{
						// No saved entry for this colour means none of its pawns were active at
						// the last save, so they are hidden again and their pits emptied.
						GameObject.Find("pit" + colorString.Substring(0, 1) + (i + 1).ToString()).GetComponent<nodeCheck>().m_visitingPawn = null;
						tempPawn.SetActive(false);
					}
				}
            }

            if (finishCount == 4)
			{
				winnerFound = true;
				winnerString = colorString;
			}
		}

		// Restores whose turn it was and the player's team from the saved colour names, with Blue
		// as the fallback for both.
		for (int j = 0; j < m_teamColorArray.Length; j++)
		{
			if (m_teamColorArray[j] == PlayerPrefs.GetString("currentColor", "Blue"))
			{
				m_currentTeamNumber = j;
			}

			if (m_teamColorArray[j] == PlayerPrefs.GetString("player_Color", "Blue"))
			{
				m_playerTeamNumber = j;
			}
		}

        // Matches the 2.5 second camera move started above.
        yield return new WaitForSeconds(2.5f);

		if (winnerFound)
		{
			soundHandler.playSound("sound_fanfare", 0);
			m_playerGlow.GetComponent<Image>().enabled = false;
			m_hourglass.GetComponent<Image>().enabled = false;
			m_playerImg.enabled = false;

            Sprite pImg = null;
            if (winnerString == "Blue") { pImg = m_playerImageColors[0]; }
			if (winnerString == "Green") { pImg = m_playerImageColors[1]; }
			if (winnerString == "Red") { pImg = m_playerImageColors[2]; }
			if (winnerString == "Yellow") { pImg = m_playerImageColors[3]; }

            winContent.transform.Find("bigPlayerColor").GetComponent<Image>().sprite = pImg;
            winContent.transform.Find("bigPlayerColor").GetComponent<Animator>().SetTrigger("win");
			winContent.transform.Find("textBGBar").GetComponent<Animator>().SetTrigger("win");
			winContent.transform.Find("crown").GetComponent<Animator>().SetTrigger("win");
			winContent.GetComponent<startPumpum>().toggleFireworks(true);
            
            StartCoroutine(m_cameraAligner.winnerCam());

			int oppAmount = 0;
			
			for (int i = 0; i < m_inGameOpponentsArray.Length; i++)
			{
				if (m_inGameOpponentsArray[i])
				{
					oppAmount++;
				}
			}
			
			// On a win nextTurn saves the winner as "currentColor", so comparing the current team
			// with the player here tells whether the human won.
			if (m_currentTeamNumber != m_playerTeamNumber)
			{
				winContent.transform.Find("bigPlayerColor").GetChild(0).GetComponent<Text>().enabled = true;
            }
			else
			{
				// Beating all three opponents unlocks strategic difficulty once; the key's
				// presence is what enableDifficultySelection checks.
				if (!PlayerPrefs.HasKey("unlocked_strategic"))
				{
					if (oppAmount == 3)
					{
						winContent.transform.Find("unlockedBG").GetComponent<Animator>().SetTrigger("unlocked_strategic");
						PlayerPrefs.SetString("unlocked_strategic", "unlocked");
						yield return new WaitForSeconds(2);
						soundHandler.playSound("sound_unlock", 0);
					}
				}
			}
		}
		else
		{
            // No winner: resume play with the saved current team, lighting the glow for the human
            // or the hourglass for a computer team.
            if (m_currentTeamNumber == m_playerTeamNumber)
			{
                m_readyToRollCircle.transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().enabled = true;
                StartCoroutine(player_turn());
				m_playerGlow.GetComponent<Image>().enabled = true;
				m_hourglass.GetComponent<Image>().enabled = false;
			}
			else
			{
				StartCoroutine(ai_turn());
				m_playerGlow.GetComponent<Image>().enabled = false;
				m_hourglass.GetComponent<Image>().enabled = true;
			}

			m_playerImg.enabled = true;
			m_playerImg.sprite = m_playerImageColors[m_currentTeamNumber];
		}
	}
	
	/// <summary>
	/// Writes one PlayerPrefs key per colour, "pawns_" + colour name, read back by loadGame. The
	/// key is reset to "none" first and then one entry is appended per active pawn, so a colour
	/// with no active pawns stays "none".
	/// </summary>
	public void saveGame()
	{
		for (int j = 0; j < 4; j++)
		{
			string colorString = m_teamColorArray[j];
            PlayerPrefs.SetString("pawns_" + colorString, "none");

            GameObject[] pawns = new GameObject[4];
			switch (j)
			{
				default:
					pawns = m_pawnBlue;
					break;
				case 1:
					pawns = m_pawnGreen;
					break;
				case 2:
					pawns = m_pawnRed;
					break;
				case 3:
					pawns = m_pawnYellow;
					break;
			}

			for (int i = 0; i < 4; i++)
			{
				GameObject tempPawn = pawns[i];
				if (tempPawn.activeInHierarchy)
				{
					pawnHandler tempHandler = tempPawn.GetComponent<pawnHandler>();
					string tempNodeNumberString = string.Empty;

                    // Pads node numbers below 10 to two digits, e.g. 7 becomes "07", which
                    // loadGame relies on for node names.
                    if (tempHandler.m_currentNodeNumber < 10)
                    {
                        tempNodeNumberString = "0" + tempHandler.m_currentNodeNumber.ToString();
                    }
                    else
                    {
                        tempNodeNumberString = tempHandler.m_currentNodeNumber.ToString();
                    }

                    // Example entry: status 1, 30 steps, node 7 gives "1,30,07"; a second pawn is
                    // appended after a ';'.
                    string tempString = tempHandler.m_status.ToString() + "," + tempHandler.m_stepsToFinishLine.ToString() + "," + tempNodeNumberString;
					if (PlayerPrefs.GetString("pawns_" + colorString, "none") != "none")
					{
						PlayerPrefs.SetString("pawns_" + colorString, PlayerPrefs.GetString("pawns_" + colorString, "none") + ";" + tempString);
					}
					else
					{
						PlayerPrefs.SetString("pawns_" + colorString, tempString);
					}
				}
			}
		}

		PlayerPrefs.SetString("AI_difficulty", difficulty);
	}

    #region Click/Unclick for pawns
    /// <summary>
    /// Uses the Camera on this same object for raycasts of up to 100 units. Press and release are
    /// handled separately so that a click only counts when both land on the same object.
    /// </summary>
    void Update()
	{
		if (m_ableToClick)
		{
			if (Input.GetMouseButtonDown(0)) //When left click down,
			{
				RaycastHit hit;
				Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

				if (Physics.Raycast(ray, out hit, 100f))
				{
					checkGUIHitTargetDOWN(hit.transform.gameObject); //..check
				}
			}

			if (Input.GetMouseButtonUp(0)) //When left click up,
			{
				RaycastHit hit;
				Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

				if (Physics.Raycast(ray, out hit, 100f))
				{
					Debug.DrawLine(ray.origin, hit.point);
					checkGUIHitTargetUP(hit.transform.gameObject); //...otherwise check up so we will avoid clicking issues
				}
			}
		}
	}

	void enableClicking()
	{
		m_ableToClick = true;
	}

	//on mouse button down
	void checkGUIHitTargetDOWN(GameObject aObj)
	{
		// Remembers the collider name of a pawn or node under the press; other tags leave the
		// previous name in place.
		if (aObj.tag == "b_pawns")
			clickedName = aObj.GetComponent<Collider>().name;

		if (aObj.tag == "b_nodes")
			clickedName = aObj.GetComponent<Collider>().name;
	}

	//on mouse button up
	void checkGUIHitTargetUP(GameObject aObj)
	{
		//if we are interacting with the same object we just release it from
		if (aObj.GetComponent<Collider>().name == clickedName)
		{
			// Reached only when the release hits an object with the same name as the one pressed.
			// A playing Animation on a pawn is treated as meaning it is already selected, so
			// clicking it again deselects it.
			if (aObj.tag == "b_pawns")
			{
				if (aObj.GetComponent<Animation>().isPlaying)
				{
					aObj.GetComponent<pawnHandler>().deSelectPawn();
					m_currentPawn = null;
				}
				else
				{
					// Only one pawn stays selected: the previous one is deselected before the new
					// one is selected.
					if (m_currentPawn != null)
					{
						m_currentPawn.GetComponent<pawnHandler>().deSelectPawn();
					}
					m_currentPawn = aObj;
					aObj.GetComponent<pawnHandler>().selectPawn();
				}
			}
			else
			{
				// A release on a non-pawn object moves the selected pawn there; movePawn decides
				// whether the target is valid.
				if (m_currentPawn != null)
				{
					// Clicks are blocked for two seconds so that the move coroutine can run
					// without new input.
					m_ableToClick = false;
					StartCoroutine(m_currentPawn.GetComponent<pawnHandler>().movePawn(aObj));
					// enableClicking is called by name through Invoke, so renaming it breaks this
					// call.
					Invoke("enableClicking", 2.0f);
				}
			}
		}
	}
	#endregion

	#region Difficulty, Colors, Amounts
	/// <summary>
	/// Starts the menu chain for a new game: difficulty, then colour, then opponent count, each
	/// shown after a short Invoke delay.
	/// </summary>
	public void newGame()
	{
		m_forcer.canPress = false;

		m_cameraAligner.alignCamera(4, GameObject.Find("pohjakuva").transform.position, 2.5f);
		m_cameraAligner.changeFOV(65, 3);

		Invoke("enableDifficultySelection", 2.5f);
	}

    private void enableDifficultySelection()
    {
		m_difficultySelectionObj.SetActive(true);

        // Strategic difficulty stays greyed out and not clickable until a win against three
        // opponents stores the unlock key.
        Transform tran = m_difficultySelectionObj.transform.Find("button_strat");
        if (PlayerPrefs.HasKey("unlocked_strategic"))
		{
			tran.GetChild(1).gameObject.SetActive(false);
			tran.GetComponent<Image>().sprite = stratButtRed;
			tran.GetComponent<Button>().interactable = true;
			tran.GetChild(0).GetComponent<Text>().color = new Color32(255, 255, 255, 255);
		}
		else
		{
			tran.GetChild(1).gameObject.SetActive(true);
			tran.GetComponent<Image>().sprite = stratButtGrey;
			tran.GetComponent<Button>().interactable = false;
			tran.GetChild(0).GetComponent<Text>().color = new Color(0.4f, 0.4f, 0.4f, 1f);
        }
    }

    // CALLED BY A BUTTON
    public void difficultyChosen(string value)
	{
		// Value comes straight from the button and is later passed to moveDecision, and saved by
		// saveGame.
		difficulty = value;
		print("DIFFICULTY: " + difficulty);
		m_difficultySelectionObj.SetActive(false);
        Invoke("enableColorSelection", 0.5f);
	}

	private void enableColorSelection()
	{
		m_colorSelectionObj.SetActive(true);
	}

	// CALLED BY A BUTTON
	public void colorChosen(GameObject obj)
	{
		// Matches the lowercase colour word in the button name; the team numbers 0 to 3 follow the
		// Blue, Green, Red, Yellow order of the pawn arrays.
		if (obj.name.Contains("blue"))
		{
			PlayerPrefs.SetString("player_Color", "Blue");
			m_playerTeamNumber = 0;
			print("selected: Blue");
		}

		if (obj.name.Contains("green"))
		{
			PlayerPrefs.SetString("player_Color", "Green");
			m_playerTeamNumber = 1;
			print("selected: Green");
		}

		if (obj.name.Contains("red"))
		{
			PlayerPrefs.SetString("player_Color", "Red");
			m_playerTeamNumber = 2;
			print("selected: Red");
		}

		if (obj.name.Contains("yellow"))
		{
			PlayerPrefs.SetString("player_Color", "Yellow");
			m_playerTeamNumber = 3;
			print("selected: Yellow");
		}

		// A placeholder; opponentAmountSelection replaces it with the randomly chosen starting
		// team.
		m_currentTeamNumber = 0;
		m_colorSelectionObj.SetActive(false);
        Invoke("enableOpponentAmountSelection", 0.5f);
	}

	private void enableOpponentAmountSelection()
	{
		m_opponentSelectionObj.SetActive(true);
	}

	// CALLED BY A BUTTON
	public void opponentAmountSelection(int opponentAmount)
	{
		// random becomes the starting team. random2 is drawn after reseeding from the tick count
		// and redrawn until it differs from the player's team; it is the colour removed in a
		// two-opponent game or the only opponent in a one-opponent game.
		int random = Random.Range(0, 4);
		Random.InitState(System.Environment.TickCount);
		int random2 = Random.Range(0, 4);
		while (random2 == m_playerTeamNumber)
		{
			random2 = Random.Range(0, 4);
		}

		// Pawns are matched to colours by their names containing the colour string from
		// m_teamColorArray.
		GameObject[] pawns = GameObject.FindGameObjectsWithTag("b_pawns");

		foreach (GameObject tempPawn in pawns)
		{
			tempPawn.SetActive(true);
		}

		// With three opponents every non-player team is flagged as an opponent, and random may
		// pick any of the four teams to start.
		if (opponentAmount == 3)
		{
			for (int i = 0; i < m_inGameOpponentsArray.Length; i++)
			{
				if (i != m_playerTeamNumber)
				{
					m_inGameOpponentsArray[i] = true;
				}
			}
		}
        if (opponentAmount == 2)
		{
			//disable random2
			while (random == random2)
			{
				// random is redrawn until it differs from the removed colour, so the starting team
				// is always in play.
				random = Random.Range(0, 4);
			}
			for (int i = 0; i < pawns.Length; i++)
			{
				// random2's pawns are hidden; any other non-player pawn flags every team except
				// the player and random2 as an opponent.
				if (pawns[i].name.Contains(m_teamColorArray[random2]))
				{
					pawns[i].SetActive(false);
				}
				else if (!pawns[i].name.Contains(m_teamColorArray[m_playerTeamNumber]))
				{
					for (int j = 0; j < m_teamColorArray.Length; j++)
					{
						if (j != m_playerTeamNumber && j != random2)
						{
							m_inGameOpponentsArray[j] = true; ;
						}
					}
				}
			}
		}
        if (opponentAmount == 1)
        {
			//disable all but random2 and player
			while (random != random2 && random != m_playerTeamNumber)
			{
				// The loop stops once random equals either the single opponent or the player, so
				// one of the two teams in play starts.
				random = Random.Range(0, 4);
			}
			for (int i = 0; i < pawns.Length; i++)
			{

				// Pawns of the two colours not in play are hidden. The opponent's pawns lose their
				// capsule collider, so raycast clicks don't hit them.
				if (!pawns[i].name.Contains(m_teamColorArray[random2]) && !pawns[i].name.Contains(m_teamColorArray[m_playerTeamNumber]))
					pawns[i].SetActive(false);
                else if (pawns[i].name.Contains(m_teamColorArray[random2]))
                {
					m_inGameOpponentsArray[random2] = true;
					pawns[i].GetComponent<CapsuleCollider>().enabled = false;
                }
			}
		}

		// Old keys are reset to "color" so that Start ignores unused slots. Opponents are then
		// written in team order, e.g. player Green with Blue and Yellow opponents gives AI_1=Blue,
		// AI_2=Yellow, and AI_3 stays "color".
		PlayerPrefs.SetString("AI_1", "color");
		PlayerPrefs.SetString("AI_2", "color");
		PlayerPrefs.SetString("AI_3", "color");
		int AINumber = 1;
		for (int i = 0; i < m_inGameOpponentsArray.Length; i++)
		{
			if (m_inGameOpponentsArray[i])
			{
				string tempColor = m_teamColorArray[i];
				print("Set PlayerPref: AI_" + AINumber + " --> " + tempColor);
				PlayerPrefs.SetString("AI_" + AINumber, tempColor);
                AINumber++;
			}
		}

		m_opponentSelectionObj.SetActive(false);
		
		// From here the turn starts just as in loadGame: the human gets the dice circle and glow,
		// a computer team gets the hourglass.
		m_currentTeamNumber = random;

		m_cameraAligner.alignCamera(6, GameObject.Find("pohjakuva").transform.position, 2.5f);
		m_cameraAligner.enableIdleCam();
		m_cameraAligner.changeFOV(60, 2);

		if (m_currentTeamNumber == m_playerTeamNumber)
		{
			m_readyToRollCircle.transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().enabled = true;
			StartCoroutine(player_turn());
			m_playerGlow.GetComponent<Image>().enabled = true;
			m_hourglass.GetComponent<Image>().enabled = false;
		}
		else
		{
			StartCoroutine(ai_turn());
			m_playerGlow.GetComponent<Image>().enabled = false;
			m_hourglass.GetComponent<Image>().enabled = true;
		}

		m_playerImg.enabled = true;
		m_playerImg.sprite = m_playerImageColors[m_currentTeamNumber];
        m_settings.m_settingsButton.SetActive(true);

        print("Selected opponent Amount.");
	}
	#endregion

	/// <summary>
	/// Ends a turn after givenTime seconds: saves the board, then declares a winner, repeats the
	/// turn on a six, or advances to the next team in play.
	/// </summary>
	public IEnumerator nextTurn(float givenTime)
	{
		yield return new WaitForSeconds(givenTime);

		// Saving here means the stored board always reflects the state at the end of the last
		// completed turn.
		saveGame();

        m_forcer.m_diceNumberTextureTarget.GetComponent<Renderer>().enabled = false;
		m_forcer.m_diceNumberTextureTarget.transform.GetChild(0).GetComponent<Renderer>().enabled = false;

		// Reads the pawns held by m_currentColorHandler; four pawns with status 2 mean that colour
		// has won.
		int statusCount = 0;
		for (int i = 0; i < 4; i++)
		{
			if (m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_status == 2)
			{
				statusCount++;
			}
		}
		
		if (statusCount == 4)
		{
			print(m_currentColorHandler.colour + " is the winner. yay.");
			StartCoroutine(m_cameraAligner.winnerCam());

            Sprite pImg = null;
            if (m_currentColorHandler.colour == "Blue") { pImg = m_playerImageColors[0]; }
            if (m_currentColorHandler.colour == "Green") { pImg = m_playerImageColors[1]; }
            if (m_currentColorHandler.colour == "Red") { pImg = m_playerImageColors[2]; }
            if (m_currentColorHandler.colour == "Yellow") { pImg = m_playerImageColors[3]; }

            soundHandler.playSound("sound_fanfare", 0);
            winContent.transform.Find("bigPlayerColor").GetComponent<Image>().sprite = pImg;
			winContent.transform.Find("bigPlayerColor").GetComponent<Animator>().SetTrigger("win");
			winContent.transform.Find("textBGBar").GetComponent<Animator>().SetTrigger("win");
			winContent.transform.Find("crown").GetComponent<Animator>().SetTrigger("win");
			winContent.GetComponent<startPumpum>().toggleFireworks(true);
			// Saving the winner's colour is what lets loadGame show the win screen again after a
			// reload.
			PlayerPrefs.SetString("currentColor", m_teamColorArray[m_currentTeamNumber]);

			int oppAmount = 0;
			for (int i = 0; i < m_inGameOpponentsArray.Length; i++)
			{
				if (m_inGameOpponentsArray[i])
				{
					oppAmount++;
				}
			}
			// If the winner is not the human team, a text element under the big colour image is
			// enabled.
			if (m_currentTeamNumber != m_playerTeamNumber)
			{
				winContent.transform.Find("bigPlayerColor").GetChild(0).GetComponent<Text>().enabled = true;
            }
			else
			{
				if (!PlayerPrefs.HasKey("unlocked_strategic"))
				{
					if (oppAmount == 3)
					{
						winContent.transform.Find("unlockedBG").GetComponent<Animator>().SetTrigger("unlocked_strategic");
						PlayerPrefs.SetString("unlocked_strategic", "unlocked");
						yield return new WaitForSeconds(2);
						soundHandler.playSound("sound_unlock", 0);
                    }
				}
			}
			// Ends the game loop; no further turn is started after a win.
			yield break;
		}
		else
		{
			// A six starts the same team's turn again without changing m_currentTeamNumber.
			if (diceResult == 6)
			{
                soundHandler.playSound("sound_reroll", 0);
				if (m_currentTeamNumber == m_playerTeamNumber)
				{
					m_readyToRollCircle.transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().enabled = true;
					StartCoroutine(player_turn());
				}
				else
				{
					StartCoroutine(ai_turn());
				}
			}
			else
			{
				//going on to the next turn.
				m_currentTeamNumber = m_currentTeamNumber + 1;
				//If the m_currentteamnumber is below index 4 (meant for 4 players)
				if (m_currentTeamNumber < 4)
				{
					// Only the team at the new index is checked: it proceeds if it is a computer
					// opponent or the player. Any other team is skipped by calling nextTurn again
					// after one second.
					int skipRound = -1;
					//Go through each team until...
					for (int i = m_currentTeamNumber; i < m_inGameOpponentsArray.Length; i++)
					{
						//...we hit any team which is active (in-game)...
						if (m_inGameOpponentsArray[i] && i == m_currentTeamNumber)
						{
							skipRound = i;
							break;
						}
						//or player...
						if (m_playerTeamNumber == i && m_playerTeamNumber == m_currentTeamNumber)
						{
							skipRound = i;
							break;
						}
					}
					// Matching index: fall through to start this team's turn below.
					if (m_currentTeamNumber == skipRound)
					{
						//do turn-things
					}
					else
					{
						// diceResult is still not 6, so the recursive call advances once more.
						// Example with only teams 0 and 2 in play: after team 0, index 1 is
						// skipped and index 2 plays.
						StartCoroutine(nextTurn(1.0f));//--loop
						yield break;
					}
				}
				else
				{
					// Past the last team, play wraps to the lowest index that is an opponent or
					// the player.
					for (int i = 0; i < m_inGameOpponentsArray.Length; i++)
					{
						if (m_inGameOpponentsArray[i] || i == m_playerTeamNumber)
						{
							m_currentTeamNumber = i;
							break;
						}
					}
				}

				if (m_currentTeamNumber == m_playerTeamNumber)
				{
					m_readyToRollCircle.transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().enabled = true;
					StartCoroutine(player_turn());
					m_playerGlow.GetComponent<Image>().enabled = true;
					m_hourglass.GetComponent<Image>().enabled = false;
				}
				else
				{
					StartCoroutine(ai_turn());
					m_playerGlow.GetComponent<Image>().enabled = false;
					m_hourglass.GetComponent<Image>().enabled = true;
				}
				//Set current title player image to current team one
				m_playerImg.enabled = true;
				// Shows the coloured image of the team now on turn.
				m_playerImg.sprite = m_playerImageColors[m_currentTeamNumber];
			}
		}
		// Stores whose turn it is for loadGame; it is not reached when the skip branch exits
		// early, but the recursive call writes it instead.
		PlayerPrefs.SetString("currentColor", m_teamColorArray[m_currentTeamNumber]);
	}

	public void getDiceResult(int result)
	{
		// Sets the flag that releases the wait loop in player_turn or ai_turn.
		diceResult = result;
		receivedDiceResult = true;
	}

	//This functions as the opportunity to start playing vs AI/Player after tutorial.
	public void startPlayerTurn()
	{
		// Clearing the flag and saving right away make the next scene load resume this game
		// instead of replaying the tutorial.
		PlayerPrefs.SetInt("tutorialStart", 0);

		saveGame();
        StartCoroutine(player_turn());
	}
    
	#region PlayerRoll, MovePawn
	public IEnumerator player_turn()
	{
		//forcer script, reset popodice boolin and set canpress to true
		//if it is player turn, we enable pressing on the dice.
		m_cameraAligner.positionDecider();
		// Lets the human press the dice; the loop below waits until getDiceResult reports the
		// roll.
		m_forcer.canPress = true;
		receivedDiceResult = false;

		while (!receivedDiceResult)
		{
			yield return null;
		}

		// After the roll, valid moves are marked. If a move exists, the turn continues through the
		// pawn and node clicks handled in Update.
		m_targetingHandler.assignTargetMarkers();

		if (m_targetingHandler.ableToMove)
		{
		}
		else
		{
			// No legal move: pass the turn after 1.75 seconds.
			StartCoroutine(nextTurn(1.75f));
		}
	}

	public IEnumerator ai_turn()
	{
		m_cameraAligner.positionDecider();
		receivedDiceResult = false;

		// Rolls the dice on the computer team's behalf.
		StartCoroutine(m_forcer.simulateClick());
		
		while (!receivedDiceResult)
		{
			yield return null;
		}

		// The result is only logged.
		string tmpPaska = diceColorPawns();
		print(tmpPaska);

		m_targetingHandler.assignTargetMarkers();
		// Markers are computed to fill ableToMove and the move list, then cleared at once so a
		// computer turn shows no markers.
		m_targetingHandler.clearMarkers();

		if (m_targetingHandler.ableToMove)
		{
			// Simulated thinking time. The integer Range gives 10 to 19, so rnd is 0.5 to 0.95,
			// plus a quarter second per candidate move; with 3 candidate moves the wait is 1.25 to
			// 1.7 seconds.
			float rnd = Random.Range(10, 20) / 20f;
			float wTime = m_targetingHandler.m_AI_moveArray.Count / 4f;
			float emulatedWait = wTime + rnd;

			yield return new WaitForSeconds(emulatedWait);

			// The chosen difficulty is passed along to moveDecision.
			m_AI_move.moveDecision(difficulty);
		}
		else
		{
			StartCoroutine(nextTurn(1.75f));
		}
	}

	//simple coloring calculation to try to let the script figure out which pawn to move.
	public string diceColorPawns()
	{
		// Builds "roll,colour,statuses", e.g. "4,Red,0012" for a 4 with two Red pawns at status 0,
		// one at 1 and one at 2.
		string colorOnTurn = m_teamColorArray[m_currentTeamNumber];
		string teamPawns;

		teamPawns = checkPawnAvailability(colorOnTurn);
		string paskaKimble = diceResult.ToString() + "," + colorOnTurn + "," + teamPawns;
		return paskaKimble;
	}

	/// <summary>
	/// Returns one digit per active pawn whose name contains the colour, in the order
	/// FindGameObjectsWithTag returns them; a status outside 0 to 2 adds nothing.
	/// </summary>
	string checkPawnAvailability(string teamcolor)
	{
		string tempString = string.Empty;
		GameObject[] pawns = GameObject.FindGameObjectsWithTag("b_pawns");

		foreach (GameObject tempPawn in pawns)
		{
			// Inactive pawns, such as those of colours removed from play, are skipped.
			if(tempPawn.activeInHierarchy)
				if (tempPawn.name.Contains(teamcolor))
				{
					int tempStatus = tempPawn.GetComponent<pawnHandler>().m_status;
					if(tempStatus == 0)
						tempString += "0";
					if(tempStatus == 1)
						tempString += "1";
					if(tempStatus == 2)
						tempString += "2";
				}
		}
		return tempString;
	}
	#endregion
}
