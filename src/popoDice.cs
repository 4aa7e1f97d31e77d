/*
 * Rolls the dice physically and reads its result. While moving fast it gets extra spin and high
 * bounciness, and while slowing it gets lower bounciness. Once it is still with readDice set,
 * GetDiceCount takes the highest side marker as the face, passes it to gameEngine, stops forcer's
 * timeout and shows the number. On easy it counts the human player's turns without a six while no
 * pawn is on track, and after two such turns it steers the settling dice toward a fixed rotation.
 */
using UnityEngine;
using System.Collections;

public class popoDice : MonoBehaviour {

	private Rigidbody m_rb;

	public bool readDice;


	public GameObject[] m_dicesides;
	private string diceside;
	public int diceCount;


	private forcer m_forcer;
	private gameEngine m_gameEngine;
	private currentColorHandler m_currentColorHandler;

	public int noPlayerSixCount;


	// Use this for initialization
	void Start () 
	{
		m_rb = GetComponent<Rigidbody>();

		readDice = false;
		diceside = string.Empty;

		m_forcer = FindObjectOfType(typeof(forcer)) as forcer;
		m_gameEngine = FindObjectOfType(typeof(gameEngine)) as gameEngine;
		m_currentColorHandler = FindObjectOfType(typeof(currentColorHandler)) as currentColorHandler;
	}

	// Update is called once per frame
	void Update () 
	{
		// Speeds above 2.5 take this branch, so the next branch only runs for speeds above 0.01
		// and up to 2.5.
		if(m_rb.velocity.magnitude > 2.5f)
		{
			this.gameObject.GetComponent<Collider>().material.bounciness = 0.9f;

			m_rb.AddRelativeTorque(Vector3.right * 999);
			m_rb.AddRelativeTorque(Vector3.up * 724);

		}
		else if (m_rb.velocity.magnitude <= 5.5f && m_rb.velocity.magnitude > 0.01f)
		{
			this.gameObject.GetComponent<Collider>().material.bounciness = 0.5f;

			// Applies only on easy, on the player's own turn, after two or more counted turns
			// without a six. While speed exceeds 0.1, each frame turns the dice toward Euler (0,
			// 0, 90) by four times the frame time.
			if(m_gameEngine.difficulty == "easy" && m_gameEngine.m_currentTeamNumber == m_gameEngine.m_playerTeamNumber && noPlayerSixCount >= 2)
			{
				if(m_rb.velocity.magnitude > 0.1f)
				{
					Quaternion desiredRotQ = Quaternion.Euler (new Vector3 (0, 0, 90));
					transform.rotation = Quaternion.Slerp (transform.rotation, desiredRotQ, Time.deltaTime * 4);
				}
			}
		}
		else if(m_rb.velocity.magnitude <= 0.01f && readDice == true)
		{
			// GetDiceCount clears readDice before its first yield, so a resting dice starts only
			// one read.
			StartCoroutine(GetDiceCount());
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		foreach (ContactPoint contact in collision.contacts) {
			Debug.DrawRay(contact.point, contact.normal, Color.white);
		}

		// A relative speed of exactly 7 plays neither sound.
		if(collision.relativeVelocity.magnitude > 7)
		{
			soundPlayerPopomatic.play(Random.Range(32,  41)); // hurdle
		}

		if(collision.relativeVelocity.magnitude < 7)
		{
			soundPlayerPopomatic.play(Random.Range(24, 32)); // kupu
			soundPlayerPopomatic.play(Random.Range(0, 9)); // metal
		}
	}


	public IEnumerator GetDiceCount()
	{
		m_currentColorHandler.checkForColor();

		readDice = false;

		int sivu = 0;

		for(int i=0; i<(m_dicesides.Length); i++)
		{
			// Starts from marker 0 and keeps the highest one; on a tie the earlier index wins. The
			// reported face is index plus one, so marker 2 on top gives 3.
			if(m_dicesides[i].transform.position.y > m_dicesides[sivu].transform.position.y)
				sivu = i;
		}

		diceside =  m_dicesides[sivu].name;

		yield return new WaitForSeconds(0.1f);


		if(m_gameEngine.difficulty == "easy" && m_gameEngine.m_currentTeamNumber == m_gameEngine.m_playerTeamNumber) // handling players dice roll difficulty
		{
			// The six check compares the top marker's name, while the reported value comes from
			// its index.
			if(diceside == "6")
			{
				noPlayerSixCount = 0;
			}
			else
			{
				// A non-six increments the count only when none of the current colour's pawns is
				// on track.
				bool noPawnsOnBoard = true;

				for(int i=0; i<m_currentColorHandler.pawnz.Length; i++)
				{
					if(m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_status == pawnHandler.m_statusTYPE.onTrack)
					{
						noPawnsOnBoard = false;
						print(m_currentColorHandler.colour + " pawn on board.");
					}
				}

				if(noPawnsOnBoard)
				{
					noPlayerSixCount++;
					print("player has not gotten 6 for " + noPlayerSixCount + " turns. (without pawns on board)");
				}
			}
		}


		m_gameEngine.getDiceResult(sivu+1);

		m_forcer.stopDiceTimer();

		// showing the dice result texture on gamescreen
		m_forcer.m_diceNumberTextureTarget.GetComponent<Renderer>().enabled = true;
		m_forcer.m_diceNumberTextureTarget.GetComponent<TextMesh>().text = (sivu+1).ToString();

		m_forcer.m_diceNumberTextureTarget.transform.GetChild(0).GetComponent<Renderer>().enabled = true;
		m_forcer.m_diceNumberTextureTarget.transform.GetChild(0).GetComponent<TextMesh>().text = (sivu+1).ToString();

		m_forcer.m_diceNumberTextureTarget.GetComponent<TextMesh>().color = Color.white;


		yield return null;

	}
}
