/*
 * Reports what a pawn arriving at this board node would do, based on which pawn, if any, is
 * recorded there and on whose turn it is.
 */
using UnityEngine;

public class nodeCheck : MonoBehaviour {

    public GameObject m_visitingPawn;


    private gameEngine m_gameEngine;
	// Use this for initialization
	void Start () {
        m_gameEngine = FindObjectOfType(typeof(gameEngine)) as gameEngine;
	}

    // eat status
    public string getEatStatus()
    {
        string eatState = string.Empty;
        
        if (m_visitingPawn != null)
        {
            // The pawn is a teammate when its name contains the current team's colour string, so
            // this returns "no". An opponent returns "yes", and an empty node returns "move".
            if (m_visitingPawn.name.Contains(m_gameEngine.m_teamColorArray[m_gameEngine.m_currentTeamNumber]))
            {
                eatState = "no";
            }
            else
            {
                eatState = "yes";
            }

        }
        else // no pawns here
        {
            eatState = "move";
        }


        return eatState;
    }
}
