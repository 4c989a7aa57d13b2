/*
 * Resets the sled run when any 2D collider enters this trigger.
 */
using UnityEngine;

namespace Sled
{
	public class DeathZone : MonoBehaviour
	{
		public static ControllerScened controller;

		void OnTriggerEnter2D(Collider2D collision)
		{
			controller.Reset();
		}
	}
}
