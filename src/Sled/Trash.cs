/*
 * On Start, adds its GameObject to the controller's trash list, which is destroyed when the map
 * unloads.
 */
using UnityEngine;

namespace Sled
{
	public class Trash : MonoBehaviour
	{
		public static ControllerScened contr;
		void Start()
		{
			contr.trash.Add(gameObject);
		}
	}
}
