/*
 * Tracks one pawn's position on a 28-node looping track, in its pit and in its colour's goal
 * nodes, and animates it between them. Position is held jointly by m_status, m_currentNodeNumber
 * and m_stepsToFinishLine: status 0 with node number 0 in the pit, status 1 with node numbers 1 to
 * 28 on the track, and status 2 with numbers above 90 in the goal zone. selectPawn and
 * deSelectPawn raise and lower the pawn, swap its material, toggle its Halo and aim the camera.
 * movePawn builds the hop path from the dice result, eats any pawn on the target node, records the
 * new node and, outside the tutorial, starts the next turn. AI_move_init shows the same selection
 * visuals and then starts movePawn, and the selection and move methods rely on handler references
 * cached in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//pretty much everything that a pawn has
public class pawnHandler : MonoBehaviour
{
    /// <summary>
    /// movePawn and deSelectPawn test for the goal-zone value as a literal 2, because m_statusTYPE
    /// names only the pit and track values.
    /// </summary>
    public int m_status; //when pawn just born, status=0. when on game board, status=1. when in goal zone, status=2 
    /// <summary>The m_status values of a pawn in its pit and on the track.</summary>
    public static class m_statusTYPE
    {
        public const int atHome = 0;
        public const int onTrack = 1;
    }
    /// <summary>
    /// Set to 27 on entering the track and reduced by the dice result after each track move; it is
    /// clamped to 0 once the pawn passes into the goal zone.
    /// </summary>
    public int m_stepsToFinishLine;
    /// <summary>
    /// Besides identifying the node, this value is an index offset into movePawn's node list and
    /// picks the camera angle; getEaten resets it to 0, and in the goal zone it holds 90 plus the
    /// number of goal nodes reached.
    /// </summary>
    public int m_currentNodeNumber; //the real node.
    /// <summary>
    /// The node whose nodeCheck.m_visitingPawn points back at this pawn; movePawn clears that link
    /// before leaving and sets it again on the landing node.
    /// </summary>
    public GameObject m_currentNode;

    public bool tutorial;

    /// <summary>
    /// Index 0 is the normal material that deSelectPawn restores, and index 1 is the material shown
    /// while the pawn is selected or moving.
    /// </summary>
    public Material[] m_pawnMaterialsBGRY;

    //because findobjectoftype is resource intensive
    gameEngine m_gameEngine;
    currentColorHandler m_currentColorHandler;
    targetingHandler m_targetingHandler;

    // Start is called before the first frame update
    void Start()
    {
        // These are looked up once here and reused by the selection and move methods.
        m_gameEngine = FindObjectOfType(typeof(gameEngine)) as gameEngine;
        m_currentColorHandler = FindObjectOfType(typeof(currentColorHandler)) as currentColorHandler;
        m_targetingHandler = FindObjectOfType(typeof(targetingHandler)) as targetingHandler;
    }
    public void changeState(int value)
    {
        m_status = value;
    }
    public int getStatus()
    {
        return m_status;
    }

    public void resetSteps()
    {
        // movePawn's pit case writes the same 27 directly when the pawn enters the track.
        m_stepsToFinishLine = 27; //basically the amount of nodes plus goal area nodes minus 1.
    }
    int stepForward()
    {
        m_stepsToFinishLine--;
        m_currentNodeNumber++;
        // Node numbers are 1-based, so stepping past 28 wraps to 1, e.g. 28 -> 29 -> 1, while the
        // steps count keeps decreasing.
        if (m_currentNodeNumber > 28)
        {
            m_currentNodeNumber = 1;
        }
        return m_currentNodeNumber;
    }
    public void selectPawn()
    {
        soundHandler.playSound("sound_pawn_select", 0);
        soundHandler.playSound("sound_pawn_select2", 0);

        // The marker must be assigned before the camera code below, which reads m_targetMarkers[0]
        // to centre the view halfway between the pawn and its marker.
        m_targetingHandler.assignMoveMarker(gameObject);
        // Halo is fetched by name without a typed API, so its enabled flag is set through
        // reflection.
        var halo = GetComponent("Halo");
        halo.GetType().GetProperty("enabled").SetValue(halo, true, null);

        GetComponent<MeshRenderer>().material = m_pawnMaterialsBGRY[1]; //the single color.

        GetComponent<Animation>().CrossFade("pawnSelected"); //after idle transform into jump
        Vector3 upPos = new Vector3(transform.position.x, -1.07f, transform.position.z); //Where the pawn will lift up
        gameObject.MoveTo(upPos, 1.0f, 0.0f, EaseType.easeInOutCubic);

        //position of cameraaligner
        Vector3 cameraPos = Vector3.Lerp(gameObject.transform.position, m_targetingHandler.m_targetMarkers[0].transform.position, 0.5f);
        // Node 14 gives angle 0, node 5 gives angle 1, and nodes 20 or 1 give angle 3; goal values
        // above 90 also give 3. A pawn in its pit (node 0) fails every range and falls to the
        // colour-based branches, which aim at the starting node.
        if (m_currentNodeNumber > 16 || (m_currentNodeNumber < 3 && m_currentNodeNumber != 0))
        {
            m_gameEngine.m_cameraAligner.alignCamera(3, cameraPos, 2.0f);
        }
        else if(m_currentNodeNumber <= 16 && m_currentNodeNumber > 12)
        {
            m_gameEngine.m_cameraAligner.alignCamera(0, cameraPos, 2.0f);
        }
        else if(m_currentNodeNumber <= 12 && m_currentNodeNumber >= 3)
        {
            m_gameEngine.m_cameraAligner.alignCamera(1, cameraPos, 2.0f);
        }
        else if(m_currentColorHandler.colour == "Yellow" || m_currentColorHandler.colour == "Red")
        {
            m_gameEngine.m_cameraAligner.alignCamera(1, m_currentColorHandler.startingNode.transform.position, 2);
        }
        else
        {
            m_gameEngine.m_cameraAligner.alignCamera(3, m_currentColorHandler.startingNode.transform.position, 2);
        }
    }
    public void deSelectPawn()
    {
        soundHandler.playSound("sound_pawn_deselect", 0);
        soundHandler.playSound("sound_pawn_deselect2", 0);

        m_targetingHandler.clearMarkers(); //destroy all targetmarkers from scene
        m_targetingHandler.assignTargetMarkers(); //assigning markers to paths

        var halo = GetComponent("Halo");
        halo.GetType().GetProperty("enabled").SetValue(halo, false, null);

        //Set effect color back to normal (white)
        GetComponent<MeshRenderer>().material = m_pawnMaterialsBGRY[0];

        //return original pose - stop animation as well
        GetComponent<Animation>().Rewind();
        // Rewind followed by Sample applies the clip's first frame, so the pawn snaps back to its
        // start pose before Stop halts playback.
        GetComponent<Animation>().Sample();
        GetComponent<Animation>().Stop();

        //Back to Ndle status
        Vector3 downPos = new Vector3(transform.position.x, -1.91f, transform.position.z);
        gameObject.MoveTo(downPos, 1.0f, 0.0f, EaseType.easeInOutCubic);

        int count = 0;
        for (int i = 0; i < 4; i++)
        {
            if (m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_status == 2)
            {
                count++;
            }
        }
        // The camera returns to the overview only when the cached colour handler's colour equals
        // the colour of the team whose turn it is.
        if (m_currentColorHandler.colour == m_gameEngine.m_teamColorArray[m_gameEngine.m_currentTeamNumber])
        {
            
            m_gameEngine.m_cameraAligner.alignCamera(6, GameObject.Find("pohjakuva").transform.position, 4.0f);
        }
    }

    //eat
    public IEnumerator getEaten()
    {
        // Runs as a coroutine on the eaten pawn, started by another pawn's movePawn when that pawn
        // lands on this one's node.
        soundHandler.playSound("sound_pawn_eaten", 0);
        GetComponent<Animation>().CrossFade("pawnEaten");
        Vector3 upPos = new Vector3(transform.position.x, -1.04f, transform.position.z); //Where the pawn will lift up
        gameObject.MoveTo(upPos, 0.25f, 0.0f, EaseType.easeInOutCubic);

        // The pause lets the lift play out before the pawn's state is reset and it is sent back to
        // its pit.
        yield return new WaitForSeconds(0.4f);

        //START OF Hae pitt
        string myColor = gameObject.name.Substring(1, 1);
        // The pit name is built from the pawn name's second character and its last character, so a
        // pawn named "pR_2" would return to "pitR2".
        string myIndex = gameObject.name.Substring(gameObject.name.Length - 1, 1);
        GameObject myHome = GameObject.Find("pit" + myColor + myIndex);

        // The pawn claims its pit node and resets its counters to the at-home values that
        // movePawn's default case expects.
        myHome.GetComponent<nodeCheck>().m_visitingPawn = this.gameObject;
        m_currentNode = myHome;
        //lisauksia
        m_stepsToFinishLine = 0;
        m_currentNodeNumber = 0;
        m_status = m_statusTYPE.atHome;
        //END OF Hae pitt
        Vector3 homePos = new Vector3(myHome.transform.position.x, -1.91f, myHome.transform.position.z); //Where the pawn will lift down
        gameObject.MoveTo(homePos, 1.5f, 0.0f, EaseType.easeInOutCubic);
    }

    public int moveToNextNode()
    {
        return stepForward();
    }

    /// <summary>
    /// Used for computer-controlled moves: it raises and highlights the pawn as selectPawn does but
    /// places no target markers, then waits one second before handing over to movePawn.
    /// </summary>
    public IEnumerator AI_move_init(GameObject targetNode)
    {
        soundHandler.playSound("sound_pawn_select", 0);
        soundHandler.playSound("sound_pawn_select2", 0);

        // Only a move onto the starting node aims the camera here, using angle 6; for other moves
        // movePawn does the aiming.
        if(targetNode == m_currentColorHandler.startingNode)
        {
            m_gameEngine.m_cameraAligner.alignCamera(6, targetNode.transform.position, 2.0f);
        }

        var halo = GetComponent("Halo");
        halo.GetType().GetProperty("enabled").SetValue(halo, true, null);

        GetComponent<MeshRenderer>().material = m_pawnMaterialsBGRY[1]; //the single color.

        GetComponent<Animation>().CrossFade("pawnSelected");
        Vector3 upPos = new Vector3(transform.position.x, -1.07f, transform.position.z); //Where the pawn will lift up
        gameObject.MoveTo(upPos, 1.0f, 0.0f, EaseType.easeInOutCubic);

        yield return new WaitForSeconds(1.0f);

        StartCoroutine(movePawn(targetNode));
    }
    /// <summary>
    /// Performs one whole move using m_gameEngine.diceResult. nodeToMoveTo is used for the eat
    /// check and camera aim, and in the goal zone for the target goal number, while the track path
    /// is rebuilt from the pawn's own counters.
    /// </summary>
    public IEnumerator movePawn(GameObject nodeToMoveTo)
    {
        //To prevent collider confusions
        if (m_gameEngine.m_teamColorArray[m_gameEngine.m_currentTeamNumber] == PlayerPrefs.GetString("player_Color", string.Empty))
        {
            // The collider is turned off only when the current team's colour equals the string
            // stored under the PlayerPrefs key player_Color.
            GetComponent<CapsuleCollider>().enabled = false;
        }
        //Eat a pawn that is standing in your target node
        if (nodeToMoveTo.GetComponent<nodeCheck>().m_visitingPawn != null)
        {
            // getEaten runs on the other pawn's own MonoBehaviour, so it animates alongside this
            // move and relinks itself to its pit.
            nodeToMoveTo.GetComponent<nodeCheck>().m_visitingPawn.GetComponent<pawnHandler>().StartCoroutine("getEaten");
        }

        if (m_currentNode != null) //if standing in node, remove visiting pawn
        {
            // Without clearing this link, the old node would still report this pawn as standing on
            // it during and after the move.
            m_currentNode.GetComponent<nodeCheck>().m_visitingPawn = null;
        }

        int diceNumber = m_gameEngine.diceResult;

        List<GameObject> nodeSequence = new List<GameObject>(); //The places the pawn will pass in it's turn
        List<GameObject> allNodes = new List<GameObject>();
        // allNodes[k] holds node number k+1, so index m_currentNodeNumber+i is the node i+1 steps
        // ahead; names are padded to two digits, e.g. node07 and node28.
        for (int i = 1; i < 29; i++)
        {
            if (i < 10) //adds zerozeroes if nessessary
            {
                allNodes.Add(GameObject.Find("node0" + i));
            }
            else
            {
                allNodes.Add(GameObject.Find("node" + i));
            }
        }

        GameObject[] goalNouds = m_currentColorHandler.goalNodes;

        int over28 = 0; //if it goes over 28, this goes to two to one.
        int fnode = 0; //index of the next goal node

        switch (m_status)
        {
            case (2):    //IF IN GOAL ZONE
                // Subtracting 90 gives the number of goal nodes already passed, and targetNum is
                // the character at index 5 of the target's name. For example, at 91 with a target
                // whose index-5 character is 3, goalNouds[1] and goalNouds[2] are added.
                int currentPNum = m_currentNodeNumber - 90;
                string lastdigit = nodeToMoveTo.name.Substring(5, 1);
                int targetNum = int.Parse(lastdigit);
                for(int i = 0; i < 4; i++)
                {
                    if(i < targetNum && i >= currentPNum)
                    {
                        nodeSequence.Add(goalNouds[i]);
                    }
                }

                int nForCamera = m_currentNodeNumber;
                // Values above 90 mean the pawn is already in the goal zone and get angle 3; the
                // else branch runs only for values of 90 or less.
                if (nForCamera > 90)
                {
                    // The camera move lasts 0.5 s per hop plus 0.6 s, so 2 hops give 1.6 s.
                    m_gameEngine.m_cameraAligner.alignCamera(3, nodeToMoveTo.transform.position, (nodeSequence.Count * 0.5f) + 0.6f);
                }
                else
                {
                    if (nForCamera > 19 || (nForCamera < 3 && nForCamera != 0))
                    {
                        m_gameEngine.m_cameraAligner.alignCamera(3, nodeToMoveTo.transform.position, (nodeSequence.Count * 0.5f) + 0.6f);
                    }
                    if (nForCamera <= 19 && nForCamera >= 3)
                    {
                        m_gameEngine.m_cameraAligner.alignCamera(1, nodeToMoveTo.transform.position, (nodeSequence.Count * 0.5f) + 0.6f);
                    }
                }
                //Jump,
                for (int i = 0; i < nodeSequence.Count; i++)
                {
                    Vector3 targetPos = nodeSequence[i].transform.position + new Vector3(0, 1.15f, 0);
                    // Intermediate hops take 0.5 s and the last one 0.8 s; only the last hop
                    // writes position state and claims a node, so the pawn is linked to no node
                    // while moving.
                    if (i < nodeSequence.Count - 1) //if not last move
                    {
                        gameObject.MoveTo(targetPos, 0.5f, 0.0f, EaseType.easeInOutQuad);
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        gameObject.MoveTo(targetPos, 0.8f, 0.0f, EaseType.easeInOutQuad);
                        yield return new WaitForSeconds(0.8f);

                        m_currentNodeNumber = 90 + targetNum;
                        m_currentNode = nodeSequence[i];
                        nodeSequence[i].GetComponent<nodeCheck>().m_visitingPawn = gameObject;
                    }
                }
                break;


            case m_statusTYPE.onTrack:    //IF ON GAMEBOARD
                //Create a list of nodes that the pawn will pass
                for (int i = 0; i < diceNumber; i++)
                {
                    // If the roll reaches the finish count, the first m_stepsToFinishLine hops use
                    // track nodes and the rest use goal nodes in order through fnode. Otherwise
                    // track nodes are used up to node 28, after which over28 restarts at
                    // allNodes[0], so a roll of 3 from node 27 gives node28, node01, node02.
                    if (diceNumber >= m_stepsToFinishLine)
                    {
                        if (i >= m_stepsToFinishLine)
                        {
                            nodeSequence.Add(goalNouds[fnode]);
                            fnode++;
                        }
                        else
                        {
                            nodeSequence.Add(allNodes[m_currentNodeNumber + i]);
                        }
                    }
                    else if (m_currentNodeNumber + i + 1 <= 28)
                    {
                        nodeSequence.Add(allNodes[m_currentNodeNumber + i]);
                    }
                    else
                    {
                        nodeSequence.Add(allNodes[over28]);
                        over28++;
                    }
                }

                // Characters 4 and 5 of the target name give the camera number, e.g. node07 ->
                // "07" -> 7; for goal names only the second of the two characters is kept.
                string numberForCamera = nodeToMoveTo.name.Substring(4, 2); //goe10 != 10
                if (nodeToMoveTo.name.Contains("goal"))
                {
                    numberForCamera = numberForCamera.Substring(1, 1);
                }
                int nFC = int.Parse(numberForCamera);

                // A value of 25 or 1 gives angle 3, 17 gives 0, 10 gives 1 and 4 gives 2, while 0
                // matches no branch and leaves the camera as it was.
                if (nFC > 19 || (nFC < 2 && nFC != 0))
                {
                    m_gameEngine.m_cameraAligner.alignCamera(3, nodeToMoveTo.transform.position, (nodeSequence.Count * 0.5f) + 0.6f);
                }
                else if (nFC <= 19 && nFC > 14)
                {
                    m_gameEngine.m_cameraAligner.alignCamera(0, nodeToMoveTo.transform.position, (nodeSequence.Count * 0.5f) + 0.6f);
                }
                else if (nFC <= 14 && nFC > 6)
                {
                    m_gameEngine.m_cameraAligner.alignCamera(1, nodeToMoveTo.transform.position, (nodeSequence.Count * 0.5f) + 0.6f);
                }
                else if (nFC <= 6 && nFC >= 2)
                {
                    m_gameEngine.m_cameraAligner.alignCamera(2, nodeToMoveTo.transform.position, (nodeSequence.Count * 0.5f) + 0.6f);
                }

                //Jump,
                for (int i = 0; i < nodeSequence.Count; i++)
                {
                    Vector3 targetPos = nodeSequence[i].transform.position + new Vector3(0, 1.15f, 0);
                    if (i < nodeSequence.Count - 1) //if not last move
                    {
                        // A roll of 6 has five intermediate hops, so sounds up to sound_pawn_move5
                        // are requested, and the final hop always plays sound_pawn_move6.
                        soundHandler.playSound("sound_pawn_move"+(i+1), 0);
                        gameObject.MoveTo(targetPos, 0.5f, 0.0f, EaseType.easeInOutQuad);
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        soundHandler.playSound("sound_pawn_move6", 0);
                        gameObject.MoveTo(targetPos, 0.8f, 0.0f, EaseType.easeInOutQuad);
                        yield return new WaitForSeconds(0.8f);

                        m_stepsToFinishLine = m_stepsToFinishLine - diceNumber;

                        // With 2 steps left and a roll of 4, the hops are two track nodes then
                        // goal nodes 0 and 1, steps become -2, and the pawn is stored as 92 with
                        // status 2. An exact roll leaves 0 steps on the last track node and takes
                        // the else branch.
                        if (m_stepsToFinishLine < 0)
                        {
                            m_stepsToFinishLine = 0;
                            m_currentNodeNumber = 90 + fnode;
                            m_status = 2;
                        }
                        else
                        {
                            // Splitting a track node name on 'e' leaves the digits as the second
                            // part, e.g. node07 -> ["nod", "07"] -> 7.
                            char splitter = 'e';

                            string[] splitPaska = nodeSequence[i].name.Split(splitter);
                            m_currentNodeNumber = int.Parse(splitPaska[1]);
                        }
                        m_currentNode = nodeSequence[i];
                        nodeSequence[i].GetComponent<nodeCheck>().m_visitingPawn = gameObject;
                    }

                }
                break;


            default:    //IF IN NEST (-_-)
                // Any status other than 1 or 2, such as 0 in the pit, hops straight to the
                // colour's starting node whatever the dice shows.
                Vector3 myStartPos = m_currentColorHandler.startingNode.transform.position + new Vector3(0, 1.15f, 0); //Where the pawn will jump to
                gameObject.MoveTo(myStartPos, 0.8f, 0.0f, EaseType.easeInOutQuad);
                yield return new WaitForSeconds(0.8f);

                //SET STATES
                m_status = m_statusTYPE.onTrack;
                m_stepsToFinishLine = 27;
                //
                char splitter2 = 'e';

                // The starting node's number is parsed the same way as track nodes, by splitting
                // its name on 'e'.
                string[] splitPaska2 = m_currentColorHandler.startingNode.name.Split(splitter2);
                m_currentNodeNumber = int.Parse(splitPaska2[1]);

                m_currentNode = m_currentColorHandler.startingNode;
                m_currentColorHandler.startingNode.GetComponent<nodeCheck>().m_visitingPawn = gameObject;
                break;
        }

        // deSelectPawn lowers the pawn and reassigns target markers; outside the tutorial those
        // markers are cleared straight after and nextTurn is started with 2.5.
        deSelectPawn(); //Also shows possible paths
        
        if (!tutorial)
        {
            m_targetingHandler.clearMarkers(); //Clear markers after target is found
            StartCoroutine(m_gameEngine.nextTurn(2.5f));
        }

    }
}
