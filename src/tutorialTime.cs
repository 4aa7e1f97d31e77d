/*
 * Runs a step-by-step board-game tutorial: each accepted press advances m_currentNum, and
 * changeState plays that step's text fade, camera move and pawn or marker animations through the
 * tutMove coroutine. Pacing runs through Time.timeScale, which Update copies from m_timeScale
 * every frame. speedFlow tweens the scale up to 1 and then slowly toward 0, and the tween callback
 * speedTween re-enables input once the scale falls under 0.15. After step 9, fadeText saves a
 * starting position, sets up gameEngine for a two-team game and hides the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class tutorialTime : MonoBehaviour {

	public GameObject m_tutText;
	public GameObject m_tutDice;
	/// <summary>
	/// Only element 0 gets Animator triggers; step 2 sinks every element by 2 units.
	/// </summary>
	public GameObject[] m_tutPawns;
	public GameObject m_tutArrowLong;
	public GameObject m_tutArrow;
	public GameObject m_tutDenied;
	public GameObject m_tutAccepted;
	/// <summary>
	/// Indexes 0 and 1 are animated by tutMove, so at least two entries are needed. Step 0 lowers
	/// all of them by 4 units and step 2 raises them by 4 again.
	/// </summary>
	public GameObject[] m_bluePawns;
	/// <summary>
	/// Element 0 plays the opponent piece that tutMove sections 2, 4 and 5 move and finally send to
	/// the pit found as pitG1.
	/// </summary>
	public GameObject[] m_greenPawns;
	public GameObject[] m_redPawns;
	public GameObject[] m_yellowPawns;
	public Transform m_camTargets;

	/// <summary>
	/// The hourglass shows while a step plays; the hand and accept images show when a press will be
	/// taken.
	/// </summary>
	public Image m_UIhourglass;
	public Image m_UIhand;
	public Image m_UIaccept;
	public GameObject m_UItutorialContent;

	/// <summary>
	/// Current step, 0 to 9; buttonPress stops advancing it at 9.
	/// </summary>
	int m_currentNum;
	int m_camLoc;
	bool speedingTime;
	float remainingStateTime;
	/// <summary>
	/// Input lock, set at the start of every changeState and cleared by speedTween or fadeText.
	/// </summary>
	bool doingSomething;
	/// <summary>
	/// Set only by tweenSpeedDOWN; speedTween unlocks input only while it is true.
	/// </summary>
	bool slowingDOWN;
	/// <summary>
	/// Set by step 9 and read by fadeText to hand over to the game.
	/// </summary>
	bool m_tutorialEnd;

	/// <summary>
	/// Written only by speedTween and copied into Time.timeScale by Update.
	/// </summary>
	float m_timeScale = 1.0f;

	public gameEngine m_gameEngine;
	public cameraAligner m_cameraAligner;
	public settingsHandler m_settings; 

	/// <summary>
	/// Scene lookups replace the engine, camera and settings references. Then the hourglass is
	/// shown, and the die and all four markers are hidden until their steps reveal them.
	/// </summary>
	void Start () {

		m_gameEngine = FindObjectOfType (typeof(gameEngine)) as gameEngine;
		m_cameraAligner = FindObjectOfType (typeof(cameraAligner)) as cameraAligner;
		m_settings = FindObjectOfType (typeof(settingsHandler)) as settingsHandler;

		m_UIhourglass.enabled = true;
		m_UIhand.enabled = false;
		m_UIaccept.enabled = false;

		m_tutDice.transform.GetChild (0).GetComponent <Renderer> ().enabled = false;
		m_tutArrowLong.GetComponent <MeshRenderer> ().enabled = false;
		m_tutArrow.GetComponent <MeshRenderer> ().enabled = false;
		m_tutDenied.GetComponent <MeshRenderer> ().enabled = false;
		m_tutAccepted.GetComponent <MeshRenderer> ().enabled = false;

		m_tutorialEnd = false;
	}

	/// <summary>
	/// Deactivating this object also stops Update, so Time.timeScale keeps the last value written.
	/// </summary>
	public void toggleTutorialActive (bool toggle) {

		this.gameObject.SetActive (toggle);
		m_UItutorialContent.SetActive (toggle);
	}

	/// <summary>
	/// A press is ignored while a step is playing or once step 9 is reached, so this path enters
	/// steps strictly in order up to 9.
	/// </summary>
	public void buttonPress () {

		if (doingSomething)
			return;

		if (m_currentNum == 9)
			return;

		m_currentNum++;

		changeState (m_currentNum);
	}

	/// <summary>
	/// Every step locks input and shows the hourglass first. Steps other than 8 and 9 then get the
	/// rise-then-slow pacing, which unlocks through speedTween. Step 8 unlocks through fadeText,
	/// and step 9 ends the tutorial.
	/// </summary>
	public void changeState (int stateNumber) {

		doingSomething = true;

		string thisText = string.Empty;

		m_UIhourglass.enabled = true;
		m_UIhand.enabled = false;
		m_UIaccept.enabled = false;

		soundHandler.playSound ("sound_random1", 0);

		switch (stateNumber) {

		// Serves step 0 and any number outside 1 to 9; here the blue pawns drop 4 units, and step
		// 2 raises them back.
		default:
			thisText = "Welcome to Kimble!";
			foreach (GameObject pawn in m_bluePawns) {
				pawn.transform.position = new Vector3 (pawn.transform.position.x, pawn.transform.position.y - 4.0f, pawn.transform.position.z);
			}
			m_cameraAligner.alignCamera (8, GameObject.Find ("pohjakuva").transform.position, 2.5f);
			m_cameraAligner.enableIdleCam ();
			m_cameraAligner.changeFOV (60, 2);
			break;
		case 1:
			thisText = "Aim of the game is to be the first to move all four of your game pieces into your own goal spaces.";
			m_tutPawns [0].GetComponent <Animator> ().SetTrigger ("move");
			// Aims 1.25 units below the first camera target.
			Vector3 camPos1 = new Vector3 (m_camTargets.GetChild (0).position.x, m_camTargets.GetChild (0).position.y - 1.25f, m_camTargets.GetChild (0).position.z);
			m_cameraAligner.alignCamera (9, camPos1, 2.5f);
			m_cameraAligner.changeFOV (60, 2);
			break;
		case 2:
			thisText = "When you click a six you can move one of your game pieces onto the starting space.";
			m_tutPawns [0].GetComponent <Animator> ().SetTrigger ("down");
			// Tutorial pawns sink 2 units and blue pawns rise the 4 units that step 0 lowered
			// them, while red and yellow snap 4 units down at once.
			foreach (GameObject pawn in m_tutPawns) {
				pawn.MoveTo (pawn.transform.position + new Vector3 (0, -2, 0), 1.0f, 0, EaseType.easeInOutCubic);
			}
			foreach (GameObject pawn in m_bluePawns) {
				pawn.MoveTo (pawn.transform.position + new Vector3 (0, 4, 0), 3.0f, 0, EaseType.easeInOutCubic);
			}
			foreach (GameObject pawn in m_redPawns) {
				pawn.transform.position = new Vector3 (pawn.transform.position.x, pawn.transform.position.y - 4.0f, pawn.transform.position.z);
			}
			foreach (GameObject pawn in m_yellowPawns) {
				pawn.transform.position = new Vector3 (pawn.transform.position.x, pawn.transform.position.y - 4.0f, pawn.transform.position.z);
			}
			// The die's visible child is first shown here and stays visible until tutMove section
			// 5 hides it.
			m_tutDice.transform.GetChild (0).GetComponent <Renderer> ().enabled = true;
			m_tutDice.GetComponent <Animator> ().SetTrigger ("fall1");
			StartCoroutine (tutMove (0));
			m_cameraAligner.alignCamera (10, GameObject.Find ("pitB1").transform.position + new Vector3 (0, -0.35f, 0), 2.5f);
			m_cameraAligner.enableIdleCam ();
			m_cameraAligner.changeFOV (60, 2);
			break;
		case 3:
			thisText = "Note! Whenever someone clicks a six, they get to go again.";
			StartCoroutine (tutMove (1));
			m_cameraAligner.alignCamera (11, GameObject.Find ("node25").transform.position + new Vector3 (0, -0.5f, 0), 2.5f);
			m_cameraAligner.enableIdleCam ();
			m_cameraAligner.changeFOV (60, 2);
			break;
		case 4:
			thisText = "You can use the six to move a game piece that’s already on the track or get a new one onto it, and then click the die again.";
			StartCoroutine (tutMove (2));
			m_cameraAligner.alignCamera (12, GameObject.Find ("node23").transform.position + new Vector3 (0, -0.5f, 0), 2.5f);
			m_cameraAligner.enableIdleCam ();
			m_cameraAligner.changeFOV (60, 2);
			break;
		case 5:
			thisText = "If your die result would take you to a space that’s already taken and none of your other game pieces on the track can move forward, you don’t move at all on that turn.";
			StartCoroutine (tutMove (3));
			m_cameraAligner.alignCamera (13, GameObject.Find ("node25").transform.position + new Vector3 (0, -0.5f, 0), 2.5f);
			m_cameraAligner.enableIdleCam ();
			m_cameraAligner.changeFOV (60, 2);
			break;
		case 6:
			thisText = "If you end up on a space with another player’s game piece on it, that game piece has to be returned to its home space.";
			StartCoroutine (tutMove (4));
			m_cameraAligner.alignCamera (13, GameObject.Find ("node24").transform.position + new Vector3 (0, -0.5f, 0), 2.5f);
			m_cameraAligner.enableIdleCam ();
			m_cameraAligner.changeFOV (60, 2);
			break;
		case 7:
			thisText = "The game pieces always move clockwise on the track.";
			StartCoroutine (tutMove (5));
			m_cameraAligner.alignCamera (3, GameObject.Find ("node26").transform.position + new Vector3 (0, -0.5f, 0), 2.5f);
			m_cameraAligner.enableIdleCam ();
			m_cameraAligner.changeFOV (60, 2);
			break;
		case 8:
			thisText = "Good luck!";
			m_cameraAligner.alignCamera (6, GameObject.Find ("pohjakuva").transform.position, 2.5f);
			m_cameraAligner.enableIdleCam ();
			m_cameraAligner.changeFOV (60, 2);
			break;
		// Sets only the end flag; the handover itself runs in fadeText after its real-time waits.
		case 9:
			thisText = string.Empty;
			m_tutorialEnd = true;
			break;
		}

		StartCoroutine (fadeText (thisText));

		// Example: step 8 skips speedFlow, so slowingDOWN stays false and speedTween never
		// unlocks; fadeText unlocks it instead because m_currentNum is 8.
		if (stateNumber != 9 && stateNumber != 8)
			StartCoroutine (speedFlow ());
		else
			speedToNormal ();
	}

	/// <summary>
	/// Each section is the scripted sequence for the step one above its number, so step 2 plays
	/// section 0 and step 7 plays section 5. WaitForSeconds counts scaled time, so these waits
	/// stretch as the pacing tween lowers the scale. Pawns are lifted to -1.07 to travel and set
	/// down at -1.91.
	/// </summary>
	IEnumerator tutMove (int sectionToPlay) {

		switch (sectionToPlay) {

		default:
			// Section 0 (step 2): blue pawn 0 is lifted, carried over node22 and set down.
			GameObject node22 = GameObject.Find ("node22");
			yield return new WaitForSeconds (3);
			m_bluePawns [0].MoveTo (new Vector3 (m_bluePawns [0].transform.position.x, -1.07f, m_bluePawns [0].transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			yield return new WaitForSeconds (1);
			m_bluePawns [0].MoveTo (new Vector3 (node22.transform.position.x, -1.07f, node22.transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			yield return new WaitForSeconds (1);
			m_bluePawns [0].MoveTo (new Vector3 (m_bluePawns [0].transform.position.x, -1.91f, m_bluePawns [0].transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			break;
		case 1:
			yield return new WaitForSeconds (1);
			m_bluePawns [0].MoveTo (new Vector3 (m_bluePawns [0].transform.position.x, -1.07f, m_bluePawns [0].transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			yield return new WaitForSeconds (1);
			// i runs 0 to 5, so the names built are node23 through node28: six hops, each followed
			// by a 0.33 second wait and a m_currentNode update.
			for (int i = 0; i < 6; i++) {
				GameObject node2x = GameObject.Find ("node2" + (3 + i));
				m_bluePawns [0].MoveTo (new Vector3 (node2x.transform.position.x, -1.07f, node2x.transform.position.z), 0.33f, 0, EaseType.easeInOutCubic);
				yield return new WaitForSeconds (0.33f);
				m_bluePawns [0].GetComponent <pawnHandler> ().m_currentNode = node2x;
			}
			yield return new WaitForSeconds (1);
			m_bluePawns [0].MoveTo (new Vector3 (m_bluePawns [0].transform.position.x, -1.91f, m_bluePawns [0].transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			// After the six hops the pawn is on node 28 with 21 steps left; the same pair appears
			// in the pawns_Blue string that fadeText saves.
			m_bluePawns [0].GetComponent <pawnHandler> ().m_currentNodeNumber = 28;
			m_bluePawns [0].GetComponent <pawnHandler> ().m_status = pawnHandler.m_statusTYPE.onTrack;
			m_bluePawns [0].GetComponent <pawnHandler> ().m_stepsToFinishLine = 21;
			// Records this pawn as the occupant of node28.
			GameObject.Find ("node28").GetComponent <nodeCheck> ().m_visitingPawn = m_bluePawns [0];
			break;
		case 2:
			GameObject node222 = GameObject.Find ("node22");
			yield return new WaitForSeconds (2);
			m_bluePawns [1].MoveTo (new Vector3 (m_bluePawns [1].transform.position.x, -1.07f, m_bluePawns [1].transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			yield return new WaitForSeconds (1);
			m_bluePawns [1].MoveTo (new Vector3 (node222.transform.position.x, -1.07f, node222.transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			yield return new WaitForSeconds (1);
			m_bluePawns [1].MoveTo (new Vector3 (m_bluePawns [1].transform.position.x, -1.91f, m_bluePawns [1].transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			// Green pawn 0 sinks to -4 here and reappears under node25 in section 4.
			m_greenPawns [0].MoveTo (new Vector3 (m_greenPawns [0].transform.position.x, -4.0f, m_greenPawns [0].transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			break;
		case 3:
			// Markers are lifted to height 8 and tweened back to their placed positions, so their
			// positions in the scene decide where they land.
			m_tutDice.GetComponent <Animator> ().SetTrigger ("rise");
			yield return new WaitForSeconds (2);
			Vector3 origPosAL = m_tutArrowLong.transform.position;
			m_tutArrowLong.transform.position = new Vector3(origPosAL.x, 8, origPosAL.z);
			m_tutArrowLong.GetComponent <MeshRenderer> ().enabled = true;
			m_tutArrowLong.MoveTo (origPosAL, 2.0f, 0, EaseType.easeInOutCubic);
			yield return new WaitForSeconds (1.5f);
			Vector3 origPosDenied = m_tutDenied.transform.position;
			m_tutDenied.transform.position = new Vector3(origPosDenied.x, 8, origPosDenied.z);
			m_tutDenied.GetComponent <MeshRenderer> ().enabled = true;
			m_tutDenied.MoveTo (origPosDenied, 2.0f, 0, EaseType.easeOutCubic);
			break;
		case 4:
			m_tutDice.GetComponent <Animator> ().SetTrigger ("reset");
			m_tutArrowLong.MoveTo (new Vector3(m_tutArrowLong.transform.position.x, 8, m_tutArrowLong.transform.position.z), 2.0f, 0, EaseType.easeOutCubic);
			m_tutDenied.MoveTo (new Vector3(m_tutDenied.transform.position.x, 8, m_tutDenied.transform.position.z), 2.0f, 0, EaseType.easeOutCubic);
			GameObject node25 = GameObject.Find ("node25");
			// Placing green pawn 0 straight below node25 and raising it a frame later puts it on
			// node25, where section 5 sends it to its pit.
			m_greenPawns [0].transform.position = new Vector3 (node25.transform.position.x, -4.0f, node25.transform.position.z);
			yield return null;
			m_greenPawns [0].MoveTo (new Vector3 (m_greenPawns [0].transform.position.x, -1.91f, m_greenPawns [0].transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			yield return new WaitForSeconds (1);
			// The die's visible child is turned 80 degrees about x and shifted 2.25 units along x
			// before the die falls again.
			m_tutDice.transform.GetChild(0).Rotate (new Vector3 (80, 0, 0));
			m_tutDice.transform.GetChild(0).position = m_tutDice.transform.GetChild(0).position + new Vector3 (2.25f, 0, 0);
			yield return null;
			m_tutDice.GetComponent <Animator> ().SetTrigger ("fall1");
			Vector3 origPosArr = m_tutArrow.transform.position;
			m_tutArrow.transform.position = new Vector3(origPosArr.x, 8, origPosArr.z);
			m_tutArrow.GetComponent <MeshRenderer> ().enabled = true;
			m_tutArrow.MoveTo (origPosArr, 2.0f, 0, EaseType.easeInOutCubic);
			yield return new WaitForSeconds (1.5f);
			Vector3 origPosAccepted = m_tutAccepted.transform.position;
			m_tutAccepted.transform.position = new Vector3(origPosAccepted.x, 8, origPosAccepted.z);
			m_tutAccepted.GetComponent <MeshRenderer> ().enabled = true;
			m_tutAccepted.MoveTo (origPosAccepted, 2.0f, 0, EaseType.easeOutCubic);
			break;
		case 5:
			m_tutArrow.MoveTo (new Vector3(m_tutArrow.transform.position.x, 8, m_tutArrow.transform.position.z), 2.0f, 0, EaseType.easeOutCubic);
			m_tutAccepted.MoveTo (new Vector3(m_tutAccepted.transform.position.x, 8, m_tutAccepted.transform.position.z), 2.0f, 0, EaseType.easeOutCubic);
			m_tutDice.GetComponent <Animator> ().SetTrigger ("rise");
			yield return new WaitForSeconds (1);
			m_bluePawns [1].MoveTo (new Vector3 (m_bluePawns [1].transform.position.x, -1.07f, m_bluePawns [1].transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			m_greenPawns [0].MoveTo (new Vector3 (m_greenPawns [0].transform.position.x, -1.07f, m_greenPawns [0].transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			yield return new WaitForSeconds (1);
			// From here on, the markers and the die stay hidden for the rest of the tutorial.
			m_tutArrowLong.GetComponent <MeshRenderer> ().enabled = false;
			m_tutArrow.GetComponent <MeshRenderer> ().enabled = false;
			m_tutDenied.GetComponent <MeshRenderer> ().enabled = false;
			m_tutAccepted.GetComponent <MeshRenderer> ().enabled = false;
			m_tutDice.transform.GetChild (0).GetComponent <Renderer> ().enabled = false;
			// Green pawn 0 goes to the pit found as pitG1 while blue pawn 1 makes three hops,
			// node23 to node25, with 0.4 second waits.
			GameObject greenPit1 = GameObject.Find ("pitG1");
			m_greenPawns [0].MoveTo (new Vector3 (greenPit1.transform.position.x, -1.07f, greenPit1.transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			for (int i = 0; i < 3; i++) {
				GameObject node2xx = GameObject.Find ("node2" + (3 + i));
				m_bluePawns [1].MoveTo (new Vector3 (node2xx.transform.position.x, -1.07f, node2xx.transform.position.z), 0.33f, 0, EaseType.easeInOutCubic);
				yield return new WaitForSeconds (0.4f);
				m_bluePawns [1].GetComponent <pawnHandler> ().m_currentNode = node2xx;
			}
			yield return new WaitForSeconds (1);
			m_greenPawns [0].MoveTo (new Vector3 (greenPit1.transform.position.x, -1.91f, greenPit1.transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			m_bluePawns [1].MoveTo (new Vector3 (m_bluePawns [1].transform.position.x, -1.91f, m_bluePawns [1].transform.position.z), 1.0f, 0, EaseType.easeInOutCubic);
			// Blue pawn 1 ends on node 25 with 24 steps left, matching the second entry of
			// pawns_Blue.
			m_bluePawns [1].GetComponent <pawnHandler> ().m_currentNodeNumber = 25;
			m_bluePawns [1].GetComponent <pawnHandler> ().m_status = pawnHandler.m_statusTYPE.onTrack;
			m_bluePawns [1].GetComponent <pawnHandler> ().m_stepsToFinishLine = 24;
			GameObject.Find ("node25").GetComponent <nodeCheck> ().m_visitingPawn = m_bluePawns [1];
			break;
		}
	}

	/// <summary>
	/// Runs every frame while this object is active, so any other write to Time.timeScale is
	/// overwritten by m_timeScale.
	/// </summary>
	void Update () {
		Time.timeScale = m_timeScale;
	}

	/// <summary>
	/// The tween ignores the time scale, so it reaches 1 in one real second. Clearing slowingDOWN
	/// keeps the rise from unlocking input.
	/// </summary>
	void tweenSpeedUP () {

		slowingDOWN = false;
		iTween.ValueTo (gameObject, iTween.Hash ("name", "tweenUp", "from", m_timeScale, "to", 1f, "time", 1f, "onupdate", "speedTween", "easetype", "EaseInOutCubic", "islocal", true, "ignoretimescale", true));
	}

	/// <summary>
	/// The tween runs on scaled time, so it slows itself as it lowers the scale. With EaseInCubic
	/// from 1 the value is about 1 − t³, which falls under 0.15 only after roughly 95% of its run.
	/// </summary>
	void tweenSpeedDOWN () {

		slowingDOWN = true;
		iTween.ValueTo (gameObject, iTween.Hash ("name", "tweenDown", "from", m_timeScale, "to", 0f, "time", 5f, "onupdate", "speedTween", "easetype", "EaseInCubic", "islocal", true, "ignoretimescale", false));
	}

	/// <summary>
	/// Used for steps 8 and 9: cancels the slow-down and brings the scale to 1.5 in one real
	/// second, with slowingDOWN false so no unlock comes from here.
	/// </summary>
	void speedToNormal () {

		slowingDOWN = false;
		iTween.StopByName ("tweenDown");
		iTween.ValueTo (gameObject, iTween.Hash ("name", "tweenNormal", "from", m_timeScale, "to", 1.5f, "time", 1f, "onupdate", "speedTween", "easetype", "EaseInOutCubic", "islocal", true, "ignoretimescale", true));
	}

	/// <summary>
	/// Update callback named by all three tweens; every value they produce lands in m_timeScale.
	/// </summary>
	public void speedTween (float val) {

		m_timeScale = val;

		// The unlock fires once per step: it needs the lock held, the slow-down running and a
		// value under 0.15, and it clears the lock itself.
		if (doingSomething && slowingDOWN && val < 0.15f) {

			print (m_currentNum + " OK! Now we can click.... ");
			doingSomething = false;

			m_UIhourglass.enabled = false;
			m_UIhand.enabled = true;
			m_UIaccept.enabled = true;

			soundHandler.playSound ("sound_random2", 0);
		}
	}

	/// <summary>
	/// Cancels a slow-down left from the previous step, rises to 1, waits the one real second that
	/// rise takes, then starts the slow-down that later unlocks input.
	/// </summary>
	IEnumerator speedFlow () {

		// An exception from the stop call is logged and pacing continues.
		try {
			iTween.StopByName ("tweenDown");
		}
		catch (System.Exception e) {
			print ("No 'tweenDown' found!");
			Debug.LogException (e);
		}

		tweenSpeedUP ();

		yield return new WaitForSecondsRealtime (1);

		tweenSpeedDOWN ();
	}

	/// <summary>
	/// The waits use real time, so the text swaps after one wall-clock second and the checks below
	/// run three real seconds after the step starts, however low the scale is.
	/// </summary>
	IEnumerator fadeText (string newText) {

		m_tutText.GetComponent <Text>().CrossFadeAlpha (0.0f, 1.0f, false);
		yield return new WaitForSecondsRealtime (1);
		m_tutText.GetComponent <Text>().text = newText;
		m_tutText.GetComponent <Text>().CrossFadeAlpha (1.0f, 1.0f, false);
		yield return new WaitForSecondsRealtime (2.0f);

		// These checks read m_currentNum, which buttonPress has already advanced to this step.
		if (m_currentNum == 0) {
			doingSomething = false;
			m_UIhourglass.enabled = false;
			m_UIhand.enabled = true;
			m_UIaccept.enabled = true;
		}
		if (m_currentNum == 8) {
			print ("allow click?");
			doingSomething = false;
			m_UIhourglass.enabled = false;
			m_UIhand.enabled = true;
			m_UIaccept.enabled = true;
		}

		if (m_tutorialEnd) {

			m_UIhourglass.enabled = false;
			m_UIhand.enabled = false;
			m_UIaccept.enabled = false;

			// With int bounds the upper limit 4 is excluded, so rand is 0 to 3 and each of the
			// four cases below can occur.
			int rand = Random.Range (0, 4);

			Vector3 diceRot = new Vector3 (0, 0, 0);

			switch (rand) {

			default:
				diceRot = new Vector3 (0, 0, 0);
				break;
			case 1:
				diceRot = new Vector3 (180, 90, 0);
				break;
			case 2:
				diceRot = new Vector3 (270, 180, 90);
				break;
			case 3:
				diceRot = new Vector3 (90, 0, 90);
				break;
			}

			// Rotate adds this to the die's current rotation rather than setting it.
			GameObject.Find ("PopoD6dice").transform.Rotate (diceRot);

			m_gameEngine.difficulty = "easy";
			PlayerPrefs.SetString ("player_Color", "Blue");
			// Team 0 is the player, and only opponent slot 1 is enabled, matching AI_1 below.
			m_gameEngine.m_playerTeamNumber = 0;
			m_gameEngine.m_inGameOpponentsArray [0] = false;
			m_gameEngine.m_inGameOpponentsArray [1] = true;
			m_gameEngine.m_inGameOpponentsArray [2] = false;
			m_gameEngine.m_inGameOpponentsArray [3] = false;
			// The two nonzero blue entries hold 21,28 and 24,25, the steps-left and node numbers
			// that tutMove sections 1 and 5 gave blue pawns 0 and 1.
			PlayerPrefs.SetString ("pawns_Blue", "1,21,28;1,24,25;0,00,00;0,00,00");
			PlayerPrefs.SetString ("pawns_Green", "0,00,00;0,00,00;0,00,00;0,00,00");
			PlayerPrefs.SetString ("pawns_Red", "none");
			PlayerPrefs.SetString ("pawns_Yellow", "none");

			// A tagged pawn stays active only if its name contains the color at index 1 of the
			// team color array or the player's color.
			foreach (GameObject pawn in GameObject.FindGameObjectsWithTag ("b_pawns")) {
				if (!pawn.name.Contains (m_gameEngine.m_teamColorArray [1]) && !pawn.name.Contains (m_gameEngine.m_teamColorArray[m_gameEngine.m_playerTeamNumber])) {
					pawn.SetActive (false);
				}
			}

			PlayerPrefs.SetString ("AI_1", m_gameEngine.m_teamColorArray [1]);
			PlayerPrefs.SetString ("AI_2", "color");
			PlayerPrefs.SetString ("AI_3", "color");

			// The turn starts at the player's team.
			m_gameEngine.m_currentTeamNumber = 0;

			m_gameEngine.m_readyToRollCircle.transform.GetChild (0).GetChild (0).GetComponent<MeshRenderer> ().enabled = true;
			m_gameEngine.startPlayerTurn ();
			m_gameEngine.m_playerGlow.GetComponent<Image>().enabled = true;
			m_gameEngine.m_hourglass.GetComponent<Image>().enabled = false;
			m_gameEngine.m_playerImg.enabled = true;
			m_gameEngine.m_playerImg.sprite = m_gameEngine.m_playerImageColors[m_gameEngine.m_currentTeamNumber];

			m_settings.m_settingsButton.SetActive (true);

			// Deactivating here also ends Update's per-frame write to Time.timeScale, leaving the
			// 1.5 that speedToNormal reached.
			toggleTutorialActive (false);
		}
	}
}
