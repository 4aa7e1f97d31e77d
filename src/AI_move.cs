using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Chooses which pawn the computer moves. Each entry of m_AI_moveArray is split on commas: field 1
/// is the move node number, field 2 the name of the target node object.
/// </summary>
public class AI_move : MonoBehaviour {

	public List<string> m_moveArray;

	public string m_difficulty;

	targetingHandler m_targetingHandler;
	currentColorHandler m_currentColorHandler;

	// Use this for initialization
	void Start () 
	{
		m_targetingHandler = FindObjectOfType(typeof(targetingHandler)) as targetingHandler;
		m_currentColorHandler = FindObjectOfType(typeof(currentColorHandler)) as currentColorHandler;

		m_moveArray = m_targetingHandler.m_AI_moveArray;

		List<GameObject> nodes = new List<GameObject>();

		// The nodes list is built and then dropped; only the GameObject.Find calls remain as an
		// effect.
		for(int i=1; i < 29; i++)
		{
			if(i<10)
				nodes.Add(GameObject.Find("node0" + i.ToString()));
			else
				nodes.Add(GameObject.Find("node" + i.ToString()));
		}
	}

	public void moveDecision(string difficulty)
	{
		m_moveArray = m_targetingHandler.m_AI_moveArray;

		GameObject new_AI_pawn = null;
		GameObject new_AI_target = null;

		// if there is only one move there is no need to think
		if(m_moveArray.Count == 1)
		{
			char[] delimiterChars = {','};
			string[] move_node = m_moveArray[0].Split(delimiterChars);

			// Node numbers encode the source: 0 means a pawn still at home, 1..9 are named with a
			// leading zero ("node07"), above 90 mean goal slot n-90 of the current colour
			// ("goalB2" style, first letter of the colour).
			GameObject MOVEnode = GameObject.Find("node" + move_node[1]); // node where the AI pawn has to move
			GameObject TARGETnode = GameObject.Find(move_node[2]); // node where the AI is targeting

			int MOVEnode_num = int.Parse(move_node[1]);
			if(MOVEnode_num == 0)
			{
				// A home move takes the first pawn in pawnz order whose status is atHome.
				for(int i=0; i<4; i++)
				{
					if(m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_status == pawnHandler.m_statusTYPE.atHome)
					{
						MOVEnode = m_currentColorHandler.pawnz[i].GetComponent<pawnHandler>().m_currentNode;
						new_AI_pawn = m_currentColorHandler.pawnz[i];
						break;
					}
				}
			}
			else
			{
				if(MOVEnode_num<10)
					MOVEnode = GameObject.Find("node0" + move_node[1]);
				else
				{
					MOVEnode = GameObject.Find("node" + move_node[1]);
					if(MOVEnode_num > 90)
					{
						MOVEnode = GameObject.Find("goal" + m_currentColorHandler.colour.Substring(0, 1) + (MOVEnode_num-90));
					}
				}

				new_AI_pawn = MOVEnode.GetComponent<nodeCheck>().m_visitingPawn;
			}

			new_AI_target = TARGETnode;
		}
		else // COMPUTER MODE... thinking
		{
			// -----------------------------------------------------------------------------COMPUTER MODE (DIFFICULTY: EASY ) ----------------------------
			int betterChoice = 0;


			// First pass only counts moves from track nodes 1..29 so the optimalTargets array can
			// be sized.
			for(int i=0; i<m_moveArray.Count; i++)
			{
				char[] delimiterChars = {','};
				string[] move_node = m_moveArray[i].Split(delimiterChars);

				int MOVEnode_num = int.Parse(move_node[1]);
				if(MOVEnode_num > 0 && MOVEnode_num < 30)
				{
					betterChoice++;
				}
			}

			// Slots stay null when a target holds an own-colour pawn; they are dropped after the
			// second pass so the random picks below never return null.
			GameObject[] optimalTargets = new GameObject[betterChoice];
			GameObject autoGoalTarget = null;
			GameObject autoHomeTarget = null;

			for(int i=0; i<m_moveArray.Count; i++) // go thru the array of moves:
			{
				char[] delimiterChars = {','};
				string[] move_node = m_moveArray[i].Split(delimiterChars);

				GameObject MOVEnode = GameObject.Find("node" + move_node[1]); // node where the AI pawn has to move
				GameObject TARGETnode = GameObject.Find(move_node[2]); // node where the AI is targeting


				int MOVEnode_num = int.Parse(move_node[1]);
				if(MOVEnode_num == 0)
				{
					for(int j=0; j<4; j++)
					{
						if(m_currentColorHandler.pawnz[j].GetComponent<pawnHandler>().m_status == pawnHandler.m_statusTYPE.atHome)
						{
							MOVEnode = m_currentColorHandler.pawnz[j].GetComponent<pawnHandler>().m_currentNode;
							break;
						}
					}
				}
				else if(MOVEnode_num < 10)
					MOVEnode = GameObject.Find("node0" + move_node[1]);
				else
				{
					MOVEnode = GameObject.Find("node" + move_node[1]);
					if(MOVEnode_num > 90)
					{
						MOVEnode = GameObject.Find("goal" + m_currentColorHandler.colour.Substring(0, 1) + (MOVEnode_num-90));
					}
				}


				// parsing the optimal moves:

				if(MOVEnode_num > 0 && MOVEnode_num < 30)
				{
					// if no pawn is on target add the target node to targetarray:
					if(TARGETnode.GetComponent<nodeCheck>().m_visitingPawn == null)
					{
						for(int j=0; j<betterChoice; j++)
						{
							if(optimalTargets[j] == null)
							{
								optimalTargets[j] = TARGETnode;
								break;
							}
						}
					}
					else // if pawn is on target
					{
						// does it have non team color pawn on itZ
						if(TARGETnode.GetComponent<nodeCheck>().m_visitingPawn.name.Contains(m_currentColorHandler.colour))
						{
							// no: no need to go there -> continue the 'for loop'
							continue;
						}
						else
						{
							// yes: found optimal target -> add it to optimaltargets array
							for(int j=0; j<betterChoice; j++)
							{
								if(optimalTargets[j] == null)
								{
									optimalTargets[j] = TARGETnode;
									break;
								}
							}
						}
					} // else end
				} // if(MOVEnode_num) end

				// store AUTO GOAL TARGET, no repositoring needed -> easy choice
				if(MOVEnode_num > 90)
				{
					if(TARGETnode.GetComponent<nodeCheck>().m_visitingPawn == null)
						autoGoalTarget = TARGETnode;
				}


				// store AUTO HOME TARGET, reposition pawn & nodes
				if(MOVEnode_num == 0)
				{
					if(m_currentColorHandler.startingNode.GetComponent<nodeCheck>().m_visitingPawn == null) // if starting field is empty store it to autoHomeTarget
						autoHomeTarget = m_currentColorHandler.startingNode;
					else
					{
						if(m_currentColorHandler.startingNode.GetComponent<nodeCheck>().m_visitingPawn.name.Contains(m_currentColorHandler.colour))
						{
							continue;
						}
						else																		// but if its not set it for autoHOMEtarget
							autoHomeTarget = m_currentColorHandler.startingNode;
					}
				} // if(MOVEnode_num == 0) end

			} // FOR LOOP end (go thru the optimal moves)

			optimalTargets = System.Array.FindAll(optimalTargets, target => target != null);
			betterChoice = optimalTargets.Length;


			// On easy each later rule overrides the earlier one: a random track target, then a
			// goal, then a home exit, which only yields again to a goal or track target if the
			// starting node is occupied.
			if(difficulty == "easy")
			{
				// SORTING OPTIMAL TARGETS
				if(optimalTargets.Length != 0) // 	choose from previously gathered optimal targets: target on saame place randomly
				{
					new_AI_target = optimalTargets[Random.Range(0, optimalTargets.Length)];
				}

				if(autoGoalTarget != null) // no optimum needed we can just go to goal
				{
					new_AI_target = autoGoalTarget;
				}

				// but also check out if there is better way/place to move
				if(autoHomeTarget != null)
				{
					new_AI_target = autoHomeTarget;

					if(autoHomeTarget.GetComponent<nodeCheck>().m_visitingPawn != null)
					{	
						if(optimalTargets.Length != 0) // chooses from previously gathered optimal targets: target on saame place randomly
						{
							new_AI_target = optimalTargets[Random.Range(0, optimalTargets.Length)];
						}

						if(autoGoalTarget != null) // no optimum needed we can just go to goal
						{
							new_AI_target = autoGoalTarget;
						}
					} // -------------------------if(autoHomeTarget.GetComponent<nodeCheck>().m_visitingPawn != null) END ---------------
				}

			} // -----------------------------------------------------------------------------COMPUTER MODE (DIFFICULTY: EASY ) END ----------------------------
			else // if difficulty is HARD or NORMAL
			{
				// SORTING OPTIMAL TARGETS
				if(autoGoalTarget != null) // no optimum needed we can just go to goal
				{
					new_AI_target = autoGoalTarget;
				}

				if(autoHomeTarget != null)
				{
					new_AI_target = autoHomeTarget;
				}

				if(optimalTargets.Length != 0) // chooses from previously gathered optimal targets: target on saame place randomly
				{
					new_AI_target = optimalTargets[Random.Range(0, optimalTargets.Length)];
				}

				if(optimalTargets.Length < 3) // if theres not elsewhere to say go starting node
				{
					if(autoHomeTarget != null)
					{
						new_AI_target = autoHomeTarget;
					}
				}

				for(int j=0; j<optimalTargets.Length; j++)	// if optimal target has pawns but it's not our team, choose it instead no further consideration needed
				{
					if((optimalTargets[j].GetComponent<nodeCheck>().m_visitingPawn != null)
						&& (!(optimalTargets[j].GetComponent<nodeCheck>().m_visitingPawn.name.Contains(m_currentColorHandler.colour))))
					{
						new_AI_target = optimalTargets[j];
					}
				}

				// if starting field has enemy kupu prefer opening onto the map
				if(autoHomeTarget != null)
				{
					if((autoHomeTarget.GetComponent<nodeCheck>().m_visitingPawn != null)
						&& (!(autoHomeTarget.GetComponent<nodeCheck>().m_visitingPawn.name.Contains(m_currentColorHandler.colour))))
					{
						new_AI_target = autoHomeTarget;
					}
				}
			}


			// Third pass maps the chosen target back to the entry that produced it and takes the
			// pawn standing on that entry's move node.
			for(int i=0; i<m_moveArray.Count; i++)
			{
				char[] delimiterChars = {','};
				string[] move_node = m_moveArray[i].Split(delimiterChars);

				GameObject MOVEnode = GameObject.Find("node" + move_node[1]); 	// node where the AI pawn has to move
				GameObject TARGETnode = GameObject.Find(move_node[2]); 					// node where the AI is targeting


				int MOVEnode_num = int.Parse(move_node[1]);											// if returning to home, use different pawns based on order of the m_pawnz index
				// Home exits take the pawn from the first atHome slot, same rule as the first
				// pass.
				if(new_AI_target == autoHomeTarget && MOVEnode_num == 0)
				{
					for(int j=0; j<4; j++)
					{
						if(m_currentColorHandler.pawnz[j].GetComponent<pawnHandler>().m_status == pawnHandler.m_statusTYPE.atHome)
						{
							MOVEnode = m_currentColorHandler.pawnz[j].GetComponent<pawnHandler>().m_currentNode;
							break;
						}
					}
				}

				if(new_AI_target == autoGoalTarget)																// if going to to the goal, use different nodes based on pawnz, colour & number
				{
					if(MOVEnode_num < 10)
						MOVEnode = GameObject.Find("node0" + move_node[1]);
					else
					{
						MOVEnode = GameObject.Find("node" + move_node[1]);
						if(MOVEnode_num > 90)
						{
							MOVEnode = GameObject.Find("goal" + m_currentColorHandler.colour.Substring(0, 1) + (MOVEnode_num-90));
						}
					}
				}

				// find the node where the pawn needs to move:
				for(int j=0; j<betterChoice; j++)
				{
					if(new_AI_target == optimalTargets[j])
					{
						if(MOVEnode_num < 10)
							MOVEnode = GameObject.Find("node0" + move_node[1]);
						else
							MOVEnode = GameObject.Find("node" + move_node[1]);
					}
				}


				// if new target = AI target then the node where to move is taken from the stored array of valid moves
				if(TARGETnode == new_AI_target)
				{
					new_AI_pawn = MOVEnode.GetComponent<nodeCheck>().m_visitingPawn;

					break;
				}
			}


		} // else end



		// move the actual pawn
		StartCoroutine(new_AI_pawn.GetComponent<pawnHandler>().AI_move_init(new_AI_target));
	}

}//class
