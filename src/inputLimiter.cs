/*
 * Switches UI input on or off through the EventSystem assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class inputLimiter : MonoBehaviour
{ 

public EventSystem m_EventSystem;

public void toggleInput(bool value){
	// A disabled EventSystem stops processing input, so UI stops reacting to clicks.
	if (value == true) m_EventSystem.enabled = true;   
    else m_EventSystem.enabled = false;
    }
}
