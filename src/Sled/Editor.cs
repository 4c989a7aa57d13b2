/*
 * Supports building sled levels in a scene. Start hides the menu and the debug text and shows the
 * editor window. The sled can be placed, reset and launched with an impulse chosen on a slider.
 * SaveMap writes the x,y positions of the terrain pieces and the recorded sled start to a text
 * file, then briefly shows a confirmation.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace Sled
{
	public class Editor : MonoBehaviour
	{
		// Campo donde escribir el nombre del mapa
		[Header("Editor")]
		public string levelName;

		// Objetos auxiliares
		[Header("Current level objects")]
		[Header("Player")]
		public GameObject sled;
		public Vector3 startingPos;
		Player player;

		[Header("Terrain")]
		public GameObject start;
		public GameObject finish;

		public GameObject[] planes;
		public GameObject[] elevations;
		public GameObject[] mounts;
		public GameObject[] ramps;

		[Header("Internal references")]
		public GameObject EditorWindow;

		public Slider ForceSlider;
		public float minSpeed = 20;
		public float maxSpeed = 50;

		public Text debugText;
		GameObject debugObject;

		// Ruta de guardado de elementos
		public string path = "Assets/Games/5_Sled/";
		string newLine = System.Environment.NewLine;

		void Start()
		{
			if (Menu.Main.instance != null)
			{
				Menu.Main.instance.gameObject.SetActive(false);
			}

			debugObject = debugText.transform.parent.gameObject;
			debugObject.SetActive(false);

			EditorWindow.SetActive(false);

			// The terrain arrays start empty, so SaveMap writes an empty entry for each until they
			// are filled.
			planes = new GameObject[0];
			elevations = new GameObject[0];
			mounts = new GameObject[0];
			ramps = new GameObject[0];

			EditorWindow.SetActive(true);
		}

		public void CheckPosition(bool inArea)
		{
			Debug.Log("Finished in area");
		}

		public void ResetSled()
		{
			if (player == null)
			{
				player = sled.GetComponent<Player>();
			}

			sled.transform.position = startingPos;
			sled.transform.rotation = Quaternion.identity;


			// Clearing both velocities and launched returns the sled to its state before a launch.
			player.body.velocity = Vector2.zero;
			player.body.angularVelocity = 0;

			player.launched = false;
		}

		public void Launch()
		{
			// lanzar a la velocidad corresonidente
			float force = Mathf.Lerp(minSpeed, maxSpeed, ForceSlider.value);
			// Lerp maps the slider's 0 to 1 onto minSpeed to maxSpeed; for example, 0.5 with 20
			// and 50 gives an impulse of 35 to the right.
			sled.GetComponent<Rigidbody2D>().AddForce(Vector2.right * force, ForceMode2D.Impulse);
		}

		//Update posición del sled con posición que va a tener al inicio del nivel
		public void UpdateSledPosition()
		{
			startingPos = sled.transform.position;
		}

		public void SaveMap()
		{
			string file = levelName + ".txt";
			// Written to path plus levelName plus .txt, replacing any existing file; the sled line
			// stores startingPos as set by UpdateSledPosition.
			System.IO.File.WriteAllText(path + file, ObjectsToString("start", new[] { start }) + ObjectsToString("finish", new[] { finish }) + ObjectsToString("planes", planes)
				+ ObjectsToString("elevations", elevations) + ObjectsToString("mounts", mounts) + ObjectsToString("ramps", ramps) + "sled=" + startingPos.x + "," + startingPos.y + "#" + newLine);
			debugText.text = "saved " + file;
			debugObject.SetActive(true);
			StartCoroutine(hideDebugObject());
		}



		IEnumerator hideDebugObject()
		{
			yield return new WaitForSeconds(3);

			debugObject.SetActive(false);
		}

		/// <summary>
		/// Emits one line key=x,y#x,y# with z dropped; for example, start at (1.5, 2) gives
		/// start=1.5,2# and a newline.
		/// </summary>
		string ObjectsToString(string key, GameObject[] t)
		{
			string text = key + "=";
			for (int i = 0; i < t.Length; i++)
			{
				text += t[i].transform.position.x + "," + t[i].transform.position.y;
				text += "#";
			}
			text += newLine;

			return text;
		}
	}
}
