/*
 * Finds the scene's game engine once at start, then on each checkForColor call reads the team
 * whose turn it is and copies that team's display color, pawns, goal nodes and starting node into
 * the public fields. Start must have run first, or checkForColor has no engine to read.
 */
using UnityEngine;

public class currentColorHandler : MonoBehaviour
{
    public Color currentColor;

    public GameObject[] pawnz;
    public GameObject[] goalNodes;
    public GameObject startingNode;

    public string colour = string.Empty;

    private gameEngine m_gameEngine;

    // Start is called before the first frame update
    void Start()
    {
        // If the scene holds no gameEngine this stays null, and checkForColor then throws.
        this.m_gameEngine = FindObjectOfType(typeof(gameEngine)) as gameEngine;
    }

    public void checkForColor()
    {
        // A name matching none of the four branches leaves every field as set by the previous
        // call.
        colour = m_gameEngine.m_teamColorArray[m_gameEngine.m_currentTeamNumber];
        if(colour == "Blue")
        {
            currentColor = new Color(0, 0.7f, 1, 1);
            // Arrays are references, so these fields share the engine's arrays rather than copies.
            pawnz = m_gameEngine.m_pawnBlue;
            goalNodes = m_gameEngine.m_goalNodeBlue;
            startingNode = m_gameEngine.m_startNodeBlue;
        }
        
        if(colour == "Green")
        {
            currentColor = new Color(0.3f, 0.81f, 0, 1);
            pawnz = m_gameEngine.m_pawnGreen;
            goalNodes = m_gameEngine.m_goalNodeGreen;
            startingNode = m_gameEngine.m_startNodeGreen;
        }

        if(colour == "Red")
        {
            currentColor = new Color(0.91f, 0.1f, 0.1f, 1);
            pawnz = m_gameEngine.m_pawnRed;
            goalNodes = m_gameEngine.m_goalNodeRed;
            startingNode = m_gameEngine.m_startNodeRed;
        }

        if(colour == "Yellow")
        {
            currentColor = new Color(0.92f, 0.85f, 0.25f, 1);
            pawnz = m_gameEngine.m_pawnYellow;
            goalNodes = m_gameEngine.m_goalNodeYellow;
            startingNode = m_gameEngine.m_startNodeYellow;
        }
    }
}
