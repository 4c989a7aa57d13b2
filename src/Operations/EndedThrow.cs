/*
 * When the animator leaves the state this is attached to, it calls AnswerEnd on the controller set
 * during initialization.
 */
using UnityEngine;

namespace Operations
{
	public class EndedThrow : StateMachineBehaviour
	{
		public static Controller contr;

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			contr.AnswerEnd();
		}
	}
}
