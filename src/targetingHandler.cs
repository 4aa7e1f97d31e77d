/*
 * Works out where a pawn may move for the current dice roll and shows this with target markers,
 * both for a human player and for the AI. assignMoveMarker handles one clicked pawn. It disables
 * every board node's collider, then places marker 0 over the one legal target node and re-enables
 * only that node's collider, so that node becomes the click target. assignTargetMarkers walks
 * every pawn of the current colour, shows a marker under each pawn that has a legal move, enables
 * that pawn's collider and records the move as a comma-separated string in m_AI_moveArray. Both
 * methods read the roll from gameEngine and the board from currentColorHandler, which are located
 * once in Start, and clearMarkers undoes the markers and colliders they switch on.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class targetingHandler : MonoBehaviour
{
    /// <summary>
    /// Markers are indexed by pawn, and child 0 of each marker is the part that is shown or hidden.
    /// Several loops index four markers, and assignTargetMarkers indexes them by the pawn's
    /// position in pawnz, so the array needs at least four entries and no fewer than the pawns.
    /// </summary>
    public GameObject[] m_targetMarkers;

    /// <summary>
    /// Only assignTargetMarkers sets this. It resets it to false on entry and sets it to true when
    /// any pawn gets a legal move, so after that call it tells whether the roll allows any AI move.
    /// </summary>
    public bool ableToMove = false;

    /// <summary>
    /// Each entry reads "kind,from,target". Kind is "eat" when the target reported "yes" and "move"
    /// otherwise. From is the pawn's node number, or 0 for a pawn entering from base. Target is the
    /// destination node's name. The list is cleared at the start of each assignTargetMarkers call.
    /// </summary>
    public List<string> m_AI_moveArray = new List<string>();

    /// <summary>
    /// Start assigns both references, and every other method dereferences them, so those methods
    /// rely on Start having run and on an object of each type existing in the scene.
    /// </summary>
    gameEngine m_gameEngine;
    currentColorHandler m_currentColorHandler;

    void Start()
    {
        m_gameEngine = FindObjectOfType(typeof(gameEngine)) as gameEngine;
        m_currentColorHandler = FindObjectOfType(typeof(currentColorHandler)) as currentColorHandler;
    }

    public void assignMoveMarker(GameObject clickedPawn) //called by player
    {
        int diceResult = m_gameEngine.diceResult;

        // Disabling every node collider first means the only node left clickable after this call
        // is the one enabled below, if any.
        GameObject[] boardNodes = GameObject.FindGameObjectsWithTag("b_nodes");
        foreach (var node in boardNodes)
        {
            node.GetComponent<CapsuleCollider>().enabled = false;
        }

        // All four markers are hidden, but the player path then uses only marker 0.
        for (int i = 0; i < 4; i++)
        {
            m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(false);
        }

        //Select 0th object (this one)
        m_targetMarkers[0].transform.GetChild(0).gameObject.SetActive(true);

        //få posisjonen til pawnen på starting noden
        if (clickedPawn.GetComponent<pawnHandler>().m_status == pawnHandler.m_statusTYPE.atHome) //pawn i bunn
        {
            // A pawn in base can only target its colour's starting node, and this branch does not
            // check the roll or the node's eat status.
            m_targetMarkers[0].transform.position = m_currentColorHandler.startingNode.transform.position + new Vector3(0, 0.3f, 0);
            m_currentColorHandler.startingNode.GetComponent<CapsuleCollider>().enabled = true;
        }

        if (clickedPawn.GetComponent<pawnHandler>().m_status == pawnHandler.m_statusTYPE.onTrack) //pawn på brettet
        {
            int goal = 0;
            for (int i = 0; i < diceResult; i++) 
            {
                // Counts how many of the dice steps reach or pass the finish line. With
                // m_stepsToFinishLine = 2 and a roll of 5, the checks for i = 2, 3 and 4 pass, so
                // goal = 3 and the pawn lands on home-row slot 3.
                if (clickedPawn.GetComponent<pawnHandler>().m_stepsToFinishLine - i <= 0)
                {
                    goal += 1;
                }
            }
            if (goal == 0) //pawnen kommer ikke i mål
            {
                int goBack = 0;
                for (int i = 0; i < diceResult; i++) 
                {
                    // Counts the steps that would go past node 28, the last node of the ring. From
                    // node 26 with a roll of 5, steps 27 and 28 stay on the ring and three steps
                    // overflow, so goBack = 3 and the target becomes node03.
                    if (clickedPawn.GetComponent<pawnHandler>().m_currentNodeNumber + (i + 1) > 28)
                    {
                        goBack += 1;
                    }
                }
                if (goBack != 0)
                {
                    // The "node0" prefix is only right while goBack is below 10. The roll caps
                    // it at the dice value, so it stays in one digit.
                    string nodeName = "node0" + goBack;
                    // The result of GameObject.Find is dereferenced without a null check, so a
                    // node with exactly this name must exist in the scene.
                    GameObject targetNode = GameObject.Find(nodeName);

                    //show target if node is empty or EAT
                    string eatStatus = targetNode.GetComponent<nodeCheck>().getEatStatus();

                    // Only "yes" (a node that can be captured, per the "EAT" note) and "move"
                    // produce a target. Any other status leaves every node collider disabled, so
                    // the pawn has nowhere to go.
                    if (eatStatus == "yes" || eatStatus == "move")
                    {
                        m_targetMarkers[0].transform.position = targetNode.transform.position + new Vector3(0, 0.3f, 0);
                        targetNode.GetComponent<CapsuleCollider>().enabled = true;
                    }
                }
                else //targeting for "vanlig rull"
                {
                    string nextNode = string.Empty;
                    // Since goBack is 0 here, the sum stays at or below 28. It is zero-padded to
                    // match the node names: node 7 with a roll of 3 gives "node10", and node 4
                    // with a roll of 2 gives "node06".
                    int nodeNumber = clickedPawn.GetComponent<pawnHandler>().m_currentNodeNumber + diceResult;
                    if (nodeNumber < 10)
                    {
                        nextNode = "node0" + nodeNumber;
                    }
                    else
                    {
                        nextNode = "node" + nodeNumber;
                    }
                    GameObject targetNode = GameObject.Find(nextNode);

                    //show target if node is empty or EAT
                    string eatStatus = targetNode.GetComponent<nodeCheck>().getEatStatus();

                    if (eatStatus == "yes" || eatStatus == "move")
                    {
                        m_targetMarkers[0].transform.position = targetNode.transform.position + new Vector3(0, 0.3f, 0);
                        targetNode.GetComponent<CapsuleCollider>().enabled = true;
                    }
                }
            }
            else if (goal < 5) //pawnen SKAL i mål
            {
                // The name is "goal", then the first character of the colour string, then the slot
                // count. For a colour beginning with "B" and goal 2, this gives "goalB2". A goal
                // of 5 or more skips this branch, so the pawn gets no target.
                string endNode = "goal" + m_currentColorHandler.colour.Substring(0, 1) + goal;
                GameObject targetNode = GameObject.Find(endNode);
                string eatStatus = targetNode.GetComponent<nodeCheck>().getEatStatus();

                if (eatStatus == "yes" || eatStatus == "move")
                {
                    m_targetMarkers[0].transform.position = targetNode.transform.position + new Vector3(0, 0.3f, 0);
                    targetNode.GetComponent<CapsuleCollider>().enabled = true;
                }
            }
        }

        if (clickedPawn.GetComponent<pawnHandler>().m_status == 2) //pawn i mål
        {
            // Home-row pawns keep node numbers from 90 upward, so subtracting 90 gives their slot.
            // move is that slot plus the roll, minus one, which turns it into a zero-based index
            // into goalNodes. For example, slot 1 with a roll of 2 gives index 2.
            int pawnPos = clickedPawn.GetComponent<pawnHandler>().m_currentNodeNumber - 90;
            int move = pawnPos + diceResult - 1;

            // The check only matches when the roll is 1, 2 or 3, so rolls of 4 to 6 never give a
            // home-row pawn a target. The check move < 4 keeps the index inside the four goalNodes
            // slots; for example, slot 3 with a roll of 2 gives move 4 and no target.
            for (int i = 1; i < 4; i++)
            {
                if (diceResult == i && move < 4)
                {
                    string eatStatus = m_currentColorHandler.goalNodes[move].GetComponent<nodeCheck>().getEatStatus();

                    if (eatStatus == "yes" || eatStatus == "move")
                    {
                        m_targetMarkers[0].transform.position = m_currentColorHandler.goalNodes[move].transform.position + new Vector3(0, 0.3f, 0);
                        m_currentColorHandler.goalNodes[move].GetComponent<CapsuleCollider>().enabled = true;
                    }
                }
            }
        }
        
        // The clicked pawn's collider is switched back on at the end, whichever branch ran above.
        clickedPawn.GetComponent<CapsuleCollider>().enabled = true;
    }

    /// <summary>
    /// Here markers sit under the pawns themselves, not on target nodes. Board node colliders are
    /// left alone, and each movable pawn's collider is enabled instead. One move string is recorded
    /// per movable pawn, except that only one base pawn is ever recorded.
    /// </summary>
    public void assignTargetMarkers() //called by AI
    {
        ableToMove = false;
        m_AI_moveArray.Clear();

        // This runs before pawnz, colour, startingNode and goalNodes are read below.
        m_currentColorHandler.checkForColor();

        int diceResult = m_gameEngine.diceResult;

        string usedNumber = string.Empty;

        // Pawn i always uses marker i, so a marker's visibility tells whether that particular pawn
        // can move.
        for (int i = 0; i < m_currentColorHandler.pawnz.Length; i++)
        {
            m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(false); //gjem alle targetmarkers ved start av runden

            if (m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_status == pawnHandler.m_statusTYPE.atHome) //i bunn
            {
                // usedNumber records which statuses have been handled already. Only the first
                // pawn still in base gets an entry-on-six move, so pawns waiting in base do not
                // produce duplicate moves to the same starting node.
                if (usedNumber.Contains("0") == false) 
                {
                    // A base pawn can leave only on a six, and only when the starting node is free
                    // or capturable. Its "from" field is recorded as 0.
                    if (diceResult == 6)
                    {
                        string eatStatus = m_currentColorHandler.startingNode.GetComponent<nodeCheck>().getEatStatus();

                        if (eatStatus == "yes" || eatStatus == "move")
                        {
                            m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(true);
                            m_currentColorHandler.pawnz[i].GetComponent<CapsuleCollider>().enabled = true;
                            // The marker keeps the pawn's x and z but takes a fixed height, so it
                            // appears under the pawn rather than at the target.
                            m_targetMarkers[i].transform.position = new Vector3(m_currentColorHandler.pawnz[i].transform.position.x, -1.7f, m_currentColorHandler.pawnz[i].transform.position.z);
                            
                            //AI
                            if (eatStatus == "yes")
                            {
                                m_AI_moveArray.Add("eat" + "," + "0" + "," + m_currentColorHandler.startingNode.name);
                            }
                            else
                            {
                                m_AI_moveArray.Add("move" + "," + "0" + "," + m_currentColorHandler.startingNode.name);
                            }
                            ableToMove = true;
                        }
                    }
                }
                usedNumber += "0";
            }

            if (m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_status == pawnHandler.m_statusTYPE.onTrack) //på brettet
            {
                // The marker is shown before the target is checked. Every branch below that finds
                // no legal target hides it again, including the case where goal exceeds 4.
                m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(true);

                int goal = 0;
                for (int j = 0; j < diceResult; j++) 
                {
                    if (m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_stepsToFinishLine - j <= 0)
                    {
                        goal += 1;
                    }
                }
                if (goal == 0) //pawnen kommer ikke i mål
                {
                    int goBack = 0;
                    for (int j = 0; j < diceResult; j++) 
                    {
                        if (m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_currentNodeNumber + (j + 1) > 28)
                        {
                            goBack += 1;
                        }
                    }
                    if (goBack != 0)
                    {
                        //pawn currentNodeNumber
                        int pawnPos = m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_currentNodeNumber;

                        // As in assignMoveMarker, an overflow past node 28 wraps to a low node
                        // number. Being below 10, it takes the "node0" prefix.
                        string nodeName = "node0" + goBack;
                        GameObject targetNode = GameObject.Find(nodeName);

                        //show target if node is empty or EAT
                        string eatStatus = targetNode.GetComponent<nodeCheck>().getEatStatus();

                        if (eatStatus == "yes" || eatStatus == "move")
                        {
                            m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(true);
                            m_currentColorHandler.pawnz[i].GetComponent<CapsuleCollider>().enabled = true;
                            m_targetMarkers[i].transform.position = new Vector3(m_currentColorHandler.pawnz[i].transform.position.x, -1.8f, m_currentColorHandler.pawnz[i].transform.position.z);
                            
                            //AI
                            if (eatStatus == "yes")
                            {
                                m_AI_moveArray.Add("eat" + "," + pawnPos + "," + targetNode.name);
                            }
                            else
                            {
                                m_AI_moveArray.Add("move" + "," + pawnPos + "," + targetNode.name);
                            }
                            ableToMove = true;
                        }
                        else
                        {
                            m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(false);
                        }
                    }
                    else //targeting for "vanlig rull"
                    {
                        string nextNode = string.Empty;

                        //pawn currentNodeNumber + dice
                        int nodeNumber = m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_currentNodeNumber + diceResult;
                        if (nodeNumber < 10)
                        {
                            nextNode = "node0" + nodeNumber;
                        }
                        else
                        {
                            nextNode = "node" + nodeNumber;
                        }

                        //pawn currentNodeNumber
                        int pawnPos = m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_currentNodeNumber;

                        GameObject targetNode = GameObject.Find(nextNode);

                        //show target if node is empty or EAT
                        string eatStatus = targetNode.GetComponent<nodeCheck>().getEatStatus();

                        if (eatStatus == "yes" || eatStatus == "move")
                        {
                            m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(true);
                            m_currentColorHandler.pawnz[i].GetComponent<CapsuleCollider>().enabled = true;
                            m_targetMarkers[i].transform.position = new Vector3(m_currentColorHandler.pawnz[i].transform.position.x, -1.8f, m_currentColorHandler.pawnz[i].transform.position.z);

                            //AI
                            if (eatStatus == "yes")
                            {
                                m_AI_moveArray.Add("eat" + "," + pawnPos + "," + targetNode.name);
                            }
                            else
                            {
                                m_AI_moveArray.Add("move" + "," + pawnPos + "," + targetNode.name);
                            }
                            ableToMove = true;
                        }
                        else
                        {
                            m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(false);
                        }
                    }
                }
                else if (goal <= 4) //pawnen SKAL i mål
                {
                    //pawn currentNodeNumber
                    int pawnPos = m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_currentNodeNumber;

                    // The name uses the same "goal" + first colour character + slot scheme as the
                    // player path.
                    string endNode = "goal" + m_currentColorHandler.colour.Substring(0, 1) + goal;
                    GameObject targetNode = GameObject.Find(endNode);
                    string eatStatus = targetNode.GetComponent<nodeCheck>().getEatStatus();

                    if (eatStatus == "yes" || eatStatus == "move")
                    {
                        m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(true);
                        m_currentColorHandler.pawnz[i].GetComponent<CapsuleCollider>().enabled = true;
                        m_targetMarkers[i].transform.position = new Vector3(m_currentColorHandler.pawnz[i].transform.position.x, -1.8f, m_currentColorHandler.pawnz[i].transform.position.z);
                        
                        //AI
                        m_AI_moveArray.Add("move" + "," + pawnPos + "," + targetNode.name);
                        
                        ableToMove = true;
                    }
                    else
                    {
                        m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(false);
                    }
                }
                else
                {
                    // A goal count above 4 would overshoot the home row, so this pawn gets no
                    // marker.
                    m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(false);
                }

                // This marks that an on-track pawn was handled. Only the "0" entry is ever
                // checked, so this value has no effect on later pawns.
                usedNumber += "1";
            }

            if (m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_status == 2) //pawn i mål
            {
                // This uses the same slot arithmetic and 1-to-3 roll limit as the home-row branch
                // of assignMoveMarker.
                int pawnPos = m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_currentNodeNumber - 90;
                int move = pawnPos + diceResult - 1;

                for (int j = 1; j < 4; j++)
                {
                    if (diceResult == j && move < 4)
                    {
                        string eatStatus = m_currentColorHandler.goalNodes[move].GetComponent<nodeCheck>().getEatStatus();

                        if (eatStatus == "yes" || eatStatus == "move")
                        {
                            m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(true);
                            m_currentColorHandler.pawnz[i].GetComponent<CapsuleCollider>().enabled = true;
                            m_targetMarkers[i].transform.position = new Vector3(m_currentColorHandler.pawnz[i].transform.position.x, -1.8f, m_currentColorHandler.pawnz[i].transform.position.z);
                            
                            //AI
                            m_AI_moveArray.Add("move" + "," + m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_currentNodeNumber + "," + m_currentColorHandler.goalNodes[move].name);
                            
                            ableToMove = true;
                        }
                        else
                        {
                            m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(false);
                        }
                    }
                }
                usedNumber += "2";
            }
        }
    }
    
    /// <summary>
    /// Hides all four markers and disables every b_nodes collider, undoing both assign methods.
    /// Pawn colliders are disabled only for the first four entries of pawnz, and are skipped
    /// entirely while pawnz is null.
    /// </summary>
    public void clearMarkers()
    {
        for (int i = 0; i < 4; i++)
        {
            m_targetMarkers[i].transform.GetChild(0).gameObject.SetActive(false);
            if (m_currentColorHandler.pawnz != null)
            {
                m_currentColorHandler.pawnz[i].GetComponent<CapsuleCollider>().enabled = false;
            }
        }

        //Disable nodes
        GameObject[] nodes = GameObject.FindGameObjectsWithTag("b_nodes");
        foreach (var n in nodes)
        {
            n.GetComponent<CapsuleCollider>().enabled = false;
        }
    }
}
