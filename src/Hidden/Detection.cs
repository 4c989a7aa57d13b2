/*
 * Sends a click on one prop's collider to its Image, with the prop index set by SetRef.
 */
using UnityEngine;

namespace Hidden
{
	public class Detection : MonoBehaviour
	{
		private int id;
		private Image hidden;

		public void SetRef(int id, Image hidden)
		{
			this.id = id;
			this.hidden = hidden;
		}

		private void OnMouseDown()
		{
			hidden.PressHidden(id);
		}
	}
}
