/*
 * Handles the dice cup. Pressing on the cup sinks the bottom collider and every kupu-tagged object
 * slightly. Releasing over the cup launches the dice upward and tells popoDice to read it, while
 * releasing elsewhere cancels the press. simulateClick performs the same press and release without
 * touch input. After a launch an 8 second timer runs; if popoDice has not stopped it through
 * stopDiceTimer by then, Update starts the dice read itself.
 */
using UnityEngine;
using System.Collections;

public class forcer : MonoBehaviour {

	// -----------------forcing the dice------

	private Vector3 rndforce;
	private Vector3 dir;

	// ------------------dropping the kupu:
	public GameObject[] m_kupu;
	private Vector3[] m_kuputarget;
	private Vector3[] m_kupureset;


	public bool moveBottomDown;

	public GameObject m_bottomCollider;
	private Vector3 m_bCtarget;
	private Vector3 m_bCreset;

	private float speed;


	public bool canPress;
	private bool waitingForDice;
	private float timeLeft = 8.0f;

	public Texture[] m_diceNumberTextures;
	public GameObject m_diceNumberTextureTarget;

	public GameObject m_dice;


	public gameEngine m_gameEngine;
	public popoDice m_popoDice;


	// Use this for initialization
	void Start () 
	{
		m_gameEngine = FindObjectOfType(typeof(gameEngine)) as gameEngine;
		m_popoDice = FindObjectOfType(typeof(popoDice)) as popoDice;

		speed = 50;


		// Pressed positions sit 0.05 units (bottom collider) and 0.1 units (kupu objects) below
		// the start positions, which are kept for the release.
		m_bCtarget =  new Vector3(m_bottomCollider.transform.position.x, m_bottomCollider.transform.position.y-.05f, m_bottomCollider.transform.position.z);
		m_bCreset =  m_bottomCollider.transform.position;

		m_kupu = GameObject.FindGameObjectsWithTag("kupu");
		m_kuputarget = new Vector3[m_kupu.Length];
		m_kupureset = new Vector3[m_kupu.Length];

		for(int h=0; h<(m_kupu.Length);h++)
		{
			m_kuputarget[h] =  new Vector3(m_kupu[h].transform.position.x, m_kupu[h].transform.position.y-.1f, m_kupu[h].transform.position.z);
			m_kupureset[h] =  m_kupu[h].transform.position;

		}
	}

	void Update () 
	{
		if(waitingForDice)
		{
			// Counts down from 8 seconds after a launch. At zero the dice is read where it lies
			// instead of waiting for it to settle.
			timeLeft -= Time.deltaTime;

			if(timeLeft < 0)
			{
				print("COULDN'T GET DICE ROLL! ... RE ROLLING! ... or getting dice count... idk...");
				StartCoroutine(m_popoDice.GetDiceCount());

				waitingForDice = false;
			}
		}


		if(moveBottomDown)
		{
			// With speed 50 the lerp factor is 5950 times the frame time, about 99 at 60 fps.
			// Vector3.Lerp clamps it to 1, so the pieces jump straight to the pressed position.
			m_bottomCollider.transform.position = Vector3.Lerp(m_bottomCollider.transform.position, m_bCtarget, speed * 119f * Time.deltaTime);

			for(int i=0; i<(m_kupu.Length);i++)
			{
				m_kupu[i].transform.position = Vector3.Lerp(m_kupu[i].transform.position, m_kuputarget[i], speed * 119f * Time.deltaTime);
			}
		}
		else
		{
			// The bottom collider returns with a factor of 150 times the frame time, about 2.5 at
			// 60 fps, so after clamping it also snaps back.
			m_bottomCollider.transform.position = Vector3.Lerp(m_bottomCollider.transform.position, m_bCreset, speed * 3 * Time.deltaTime);

			for(int j=0; j<(m_kupu.Length); j++)
			{
				m_kupu[j].transform.position = Vector3.Lerp(m_kupu[j].transform.position, m_kupureset[j], speed * 119f * Time.deltaTime);
			}
		}

		if(canPress)
		{
			//  touching the dice kup for roll
			if(Input.GetMouseButtonDown(0))
			{
				RaycastHit hit;
				// Rays reach 100 units. Presses and releases that hit no collider are ignored.
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

				if (Physics.Raycast(ray, out hit, 100.0f)) 
				{
					Debug.DrawLine(ray.origin, hit.point);
					checkDOWNtarget(hit.transform.gameObject);
				}
			}

			// touching somewhere else
			if(Input.GetMouseButtonUp(0))
			{
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

				if (Physics.Raycast(ray, out hit, 100.0f)) 
				{
					Debug.DrawLine(ray.origin, hit.point);
					checkUPtarget(hit.transform.gameObject);
				}
			}
		}
	}

	void checkDOWNtarget(GameObject aObj)
	{
		if((aObj.GetComponent<Collider>().name) == "kupu_inside" || (aObj.GetComponent<Collider>().name) == "kupu_outside" && canPress)
		{
			// A press only arms the roll by sinking the cup; the launch waits for the release in
			// checkUPtarget.
			moveBottomDown = true;

			m_dice.GetComponent<Rigidbody>().WakeUp();
		}
	}

	void checkUPtarget(GameObject aObj)
	{
		// if the dice is clicked, roll it
		if(((aObj.GetComponent<Collider>().name) == "kupu_inside" || (aObj.GetComponent<Collider>().name) == "kupu_outside") && moveBottomDown)
		{
			// stop circle indicator
			m_gameEngine.m_readyToRollCircle.transform.GetChild(0).GetChild(0).GetComponent<MeshRenderer>().enabled = false;


			// wakeup dice
			m_dice.GetComponent<Rigidbody>().WakeUp();

			// Clearing both flags returns the cup and blocks further touches until canPress is set
			// again.
			moveBottomDown = false;
			canPress = false;

			// The upward force is 2.25 * 50 = 112.5 along world up.
			m_dice.GetComponent<Rigidbody>().AddForce(Vector3.up * 2.25f * 50);

			soundPlayerPopomatic.play(Random.Range(14, 23));

			// Restarts the 8 second fallback and sets readDice, so popoDice reads the face once
			// the dice stops.
			timeLeft = 8;

			waitingForDice = true;

			m_popoDice.readDice = true;
		}
		else if(moveBottomDown) //if the touch is somewhere else, push dice down
		{
			// wakeup dice
			m_dice.GetComponent<Rigidbody>().WakeUp();

			moveBottomDown = false;

			// A release off the cup cancels the roll. The dice is nudged upward by 0.3 times the
			// frame time, and a different sound range plays.
			Vector3 dirForce = new Vector3(0, .3f, 0);

			m_dice.GetComponent<Rigidbody>().MovePosition(m_dice.GetComponent<Rigidbody>().position + dirForce * (Time.deltaTime));

			soundPlayerPopomatic.play(Random.Range(42, 45));
		}

	}


	public IEnumerator simulateClick()
	{
		// Clears any pending timeout so it cannot fire during the simulated press.
		waitingForDice = false;

		moveBottomDown = true;
		m_dice.GetComponent<Rigidbody>().WakeUp();

		// The float Random.Range gives 10 to 30, scaled to 0.1 to 0.3, so the simulated press
		// lasts 0.4 to 0.6 seconds.
		float rndTime = Random.Range(10f, 30f);
		rndTime = rndTime/100;

		yield return new WaitForSeconds(.3f + rndTime);

		m_dice.GetComponent<Rigidbody>().WakeUp();
		moveBottomDown = false;

		timeLeft = 8;

		canPress = false;

		m_dice.GetComponent<Rigidbody>().AddForce(Vector3.up * 2.25f * 50);

		// The 0.1 second pause lets the launched dice start moving before readDice is set.
		// popoDice reads as soon as readDice is true and its speed is at most 0.01.
		yield return new WaitForSeconds(.1f);

		m_popoDice.readDice = true;

		waitingForDice = true;
	}

	public void stopDiceTimer()
	{
		waitingForDice = false;
	}
}
