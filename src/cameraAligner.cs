/*
 * Drives the scene camera. Each late frame it faces a follower object that is tweened toward a
 * look-at point. Once idle mode is on, it also eases its position toward a position target that
 * MovingDecal lerps between preset spots. positionDecider picks a spot from where the current
 * colour's pawns stand and calls alignCamera, which sets the follower tween's length from the
 * saved speed setting. winnerCam moves to the victory spot, then starts a slow spin of the master
 * object and hides the turn UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class cameraAligner : MonoBehaviour {

	public GameObject m_masterOBJ;
	public GameObject m_camPosTarget;
	public GameObject m_targetFollower;

	public GameObject[] m_camSpot;

	private bool idleCam;

	public bool winRotation;

	private float dist;

	public gameEngine m_gameEngine;
	public forcer m_forcer;

	public currentColorHandler m_currentColorHandler;

	// Use this for initialization
	void Start () 
	{
		m_gameEngine = FindObjectOfType(typeof(gameEngine)) as gameEngine;
		m_forcer = FindObjectOfType(typeof(forcer)) as forcer;

		m_currentColorHandler = FindObjectOfType(typeof(currentColorHandler)) as currentColorHandler;
	}

	void LateUpdate()
	{
		this.transform.LookAt(m_targetFollower.transform);

		// Each frame covers 1% of the remaining distance, so the camera trails the target and
		// slows as it nears it.
		if(idleCam)
		{
			this.transform.position = Vector3.Lerp(this.transform.position, m_camPosTarget.transform.position, 0.01f);
		}



		if(winRotation)
		{
			// Rotates the master object 5 degrees per second about its own up axis.
			m_masterOBJ.transform.Rotate(Vector3.up * Time.deltaTime * 5f, Space.Self);
		}
	}

	public void enableIdleCam()
	{
		idleCam = true;
	}

	public IEnumerator winnerCam()
	{
		m_camPosTarget.GetComponent<MovingDecal>().stopLerping();
		m_camPosTarget.GetComponent<MovingDecal>().startLerping(m_camSpot[1].transform.position);

		// The target lerps toward spot 1 for 1.75 seconds, then is stopped before the spin begins.
		yield return new WaitForSeconds(1.75f);

		m_camPosTarget.GetComponent<MovingDecal>().stopLerping();

		winRotation = true;

		m_gameEngine.m_playerGlow.GetComponent<UnityEngine.UI.Image>().enabled = false;
		m_gameEngine.m_hourglass.GetComponent<UnityEngine.UI.Image>().enabled = false;
		m_gameEngine.m_playerImg.enabled = false;

		yield return null;
	}

	private void camFOVupdate(float value)
	{
		this.GetComponent<Camera>().fieldOfView = value;

	}

	public void alignCamera(int spot, Vector3 lookAtTarget, float goTime)
	{
		float slowedTime = 3.5f;

		// Only spot 4 also tweens the camera itself over goTime. For other spots the camera moves
		// only through the idle lerp in LateUpdate.
		if(spot == 4)
		{
			gameObject.MoveTo(m_camSpot[spot].transform.position, goTime, 0, EaseType.easeInOutSine);
		}

		m_camPosTarget.GetComponent<MovingDecal>().stopLerping();
		m_camPosTarget.GetComponent<MovingDecal>().startLerping(m_camSpot[spot].transform.position);


		// s_speed defaults to 1. A value of 0 gives 3.5 extra seconds, 1 gives 4.5 and 2 gives
		// 6.0; any other value keeps 3.5. With goTime 1.0 and the default, the follower tween runs
		// 5.5 seconds.
		if(PlayerPrefs.GetInt("s_speed", 1) == 0)
		{
			slowedTime = 3.5f;
		}

		if(PlayerPrefs.GetInt("s_speed", 1) == 1) // normal
		{
			slowedTime = 4.5f;
		}
		if(PlayerPrefs.GetInt("s_speed", 1) == 2) // slow
		{
			slowedTime = 6.0f;
		}

		// Stopping the named tween first leaves a single follower tween, so a new alignment
		// replaces the previous one rather than competing with it.
		iTween.StopByName("followerTween");

		iTween.MoveTo(m_targetFollower, iTween.Hash("name", "followerTween", "position", lookAtTarget, "time", goTime + slowedTime, "easetype", "easeInOutCubic", "islocal", true));
	}

	public void changeFOV(int target, float timeToTake)
	{
		float origFOV = this.GetComponent<Camera>().fieldOfView;

		// iTween calls camFOVupdate with each interpolated value, and that method writes it to the
		// camera.
		iTween.ValueTo(this.gameObject, iTween.Hash("from", origFOV, "to", target,  "time", timeToTake, "easetype", "easeInCubic", "onupdate", "camFOVupdate", "islocal", true));
	}



	public void positionDecider()
	{
		m_currentColorHandler.checkForColor();

		bool homeTakenBool = false;
		bool mainTakenBool = false;

		int spot = 1;

		GameObject target = GameObject.Find("pohjakuva");

		for(int i=0; i<4; i++)
		{
			
			// The two tests together match every node number except 0. Any pawn not on node 0
			// therefore sets spot 3 and leaves the look target on pohjakuva.
			if(m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_currentNodeNumber > 17 
				|| (m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_currentNodeNumber < 5 && m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_currentNodeNumber != 0))
			{
				homeTakenBool = true;
				spot = 3;
			}

			if(m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_currentNodeNumber <= 17 && m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_currentNodeNumber >= 5)
			{
				mainTakenBool = true;
				spot = 3;
			}
		}

		// Only when all four pawns report node 0 does the spot follow the colour: Blue gives 0,
		// Green gives 2 and anything else gives 1, looking at the first pawn.
		if(homeTakenBool == false && mainTakenBool == false)
		{
			if(m_currentColorHandler.colour == "Blue" || m_currentColorHandler.colour == "Green")
			{
				if(m_currentColorHandler.colour == "Blue")
				{
					spot = 0;
				}

				if(m_currentColorHandler.colour == "Green")
				{
					spot = 2;
				}
			}
			else
			{
				spot = 1;
			}

			target = m_currentColorHandler.pawnz[0];
		}

		alignCamera(spot, target.transform.position, 1.0f);
	}
}
