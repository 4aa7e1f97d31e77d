/*
 * Plays the button-down sound on entering any animator state tagged "pressed" and the button-up
 * sound on leaving it.
 */
using UnityEngine;

public class AnimatorPlaySound : StateMachineBehaviour {

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(stateInfo.IsTag("pressed"))
		{
			soundHandler.playSound("sound_button_down", 0);
		}
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(stateInfo.IsTag("pressed"))
		{
			soundHandler.playSound("sound_button_up", 0);
		}
	}
}
