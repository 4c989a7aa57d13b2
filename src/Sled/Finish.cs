/*
 * Sets a Player's inArea flag while its collider is inside this trigger and clears it on exit.
 */
using UnityEngine;

namespace Sled
{
	public class Finish : MonoBehaviour
	{
		void OnTriggerEnter2D(Collider2D col)
		{
			Player p = col.GetComponent<Player>();
			if (p != null)
			{
				p.inArea = true;
			}
		}

		void OnTriggerExit2D(Collider2D col)
		{
			Player p = col.GetComponent<Player>();
			if (p != null)
			{
				p.inArea = false;
			}
		}
	}
}
