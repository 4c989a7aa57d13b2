using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Analytics;

namespace Sled
{
	public class ControllerScened : Game
	{

		// Objetos auxiliares
		GameObject sled,
					finish;

		Player player;

		// Guardar los mapas que ya se han jugado
		public List<string> playedLevels = new List<string>();
		[HideInInspector]
		public List<GameObject> trash;

		[Space]
		[Header("Level scenes")]
		// array de escenas de mapas en el proyecto
		public string[] easyLevels;
		public string[] normalLevels;
		public string[] hardLevels;

		[Header("Launch")]
		public GameObject launchBar;
		public RectTransform launchRectTransform;
		public Image launchFillImage;

		protected override void initialization()
		{
			// The static back-references are set here before any map loads, because Player,
			// DeathZone and Trash use them as soon as a map's objects appear.
			inSled = true;
			Player.controller = this;
			DeathZone.controller = this;
			Trash.contr = this;
			trash = new List<GameObject>();

			cam = Camera.main.GetComponent<CameraFollowTarget>();
			cam.controller = this;

			LoadMap();
			launchBar.SetActive(false);
			// Input stays blocked until the camera preview calls EnableLaunchBar.
			blocked = true;
		}

		CameraFollowTarget cam;

		public int levelPoints = 15;

		// llamada al finalizar un nivel
		public void Next()
		{
			// bloquear el juego
			launchBar.SetActive(false);
			blocked = true;

			// eliminar mapa actual
			UnloadMap();

			// aumentar nivel en menú
			currentLevel++;
			AnalyticsEvent.LevelUp(Menu.Controller.lastGame);

			// pausar slideSound
			player.slideSource.Pause(true);

			// instanciar nuevo mapa
			LoadMap();
		}


		// callback de onTriggerEvent que llama al controlador de la gestión de escenas
		public void CheckPosition(bool inArea)
		{
			StartCoroutine(CheckPositionRoutine(inArea));
		}

		// mensaje al jugador de que se ha detenido
		[Header("Checkpoint")]
		public float CheckpositionWait = 2;

		/// <summary>
		/// Waits CheckpositionWait seconds with input blocked after the sled stops, then either
		/// scores and advances or puts the sled back to try again.
		/// </summary>
		IEnumerator CheckPositionRoutine(bool inArea)
		{
			// esperar hasta que el Player se para
			blocked = true;

			yield return new WaitForSeconds(CheckpositionWait);

			// Unblocking here lets input through during the extra second before Next, until Next
			// blocks it again.
			blocked = false;

			// if in goal
			if (inArea)
			{
				ManagerSound.PlayEffect(levelUpSound);

				// mostrar los puntos obtenidos
				Store.instance.wallet.ScorePoints(player.transform.position, levelPoints);

				// sumar puntuación
				addScore(levelPoints);

				// main controller -> next()
				yield return new WaitForSeconds(1);
				Next();
			}
			else
			{
				Reset();
			}
		}

		// Eventos de detección de HUD debajo de launchBar (down y up)
		public void ScreenDetectionCallbackDown()
		{
			// comprobar bloqueo
			if (!blocked)
			{
				// bloqueo comprobado, llamar a método si está lanzado o no
				if (launched)
				{
					// reducir velocidad
					player.SlowDown();
				}
				else
				{
					// iniciar detección de carga de launchBar
					StartPress();
				}
			}
		}

		public void ScreenDetectionCallbackUp()
		{
			// comprobar bloqueo
			if (!blocked)
			{
				// bloqueo comprobado, llamar a método si está lanzado o no
				if (launched)
				{

				}
				else
				{
					// parar detección de carga de launchBar
					StopPressing();
				}
			}
		}

		// configurar teclas detección
		public float maxChargeTime = 3;
		public float minSpeed = 20;
		public float maxSpeed = 50;
		bool blocked;

		float timer;
		IEnumerator routine;
		bool launched;

		// Resetear el estado del jugador
		public void Reset()
		{
			player.Reset();
			EnableLaunchBar();
		}

		// activar launchBar
		public void EnableLaunchBar()
		{
			blocked = false;
			launched = false;
			launchBar.SetActive(true);
			timer = 0;
			launchFillImage.fillAmount = 0;
		}

		public void StartPress()
		{
			timer = 0;

			if (routine != null) StopCoroutine(routine);
			StartCoroutine(routine = HoldPressing());
		}

		/// <summary>
		/// routine is null once HoldPressing has already launched on timeout or a release has
		/// launched, so releasing afterwards does not launch a second time.
		/// </summary>
		public void StopPressing()
		{
			// comprobar si no se ha lanzado por timeOut
			if (routine != null)
			{
				StopCoroutine(routine);
				routine = null;
				Launch();
			}
		}

		/// <summary>
		/// Fills the bar over maxChargeTime seconds and launches by itself at full charge if the
		/// press is held that long.
		/// </summary>
		IEnumerator HoldPressing()
		{
			bool loop = true;
			while (loop)
			{
				yield return null;
				timer += Time.deltaTime;

				launchFillImage.fillAmount = timer / maxChargeTime;

				if (timer > maxChargeTime)
				{
					loop = false;
					Launch();
				}
			}
			routine = null;
		}

		public void Launch()
		{
			// lanzar a la velocidad corresonidente
			player.Launch(Mathf.Lerp(minSpeed, maxSpeed, timer / maxChargeTime));
			launchBar.SetActive(false);

			launched = true;
		}

		// Alojar mapa seleccionado desde playedLevels
		// 1: elegir dificultad
		void LoadMap()
		{
			string[] map;

			// Levels 0 to 4 use the easy maps, 5 to 9 the normal maps and 10 on the hard maps.
			if (currentLevel < 5)
				map = easyLevels;
			else if (currentLevel < 10)
				map = normalLevels;
			else
				map = hardLevels;

			// elegir nivel válido
			string newLevel;
			// Gives up after 10 draws, so once every map in a list has been played a map can
			// repeat instead of looping forever.
			int safeguard = 10;

			do
			{
				int index = Random.Range(0, map.Length);
				newLevel = map[index];
				safeguard--;
			} while (playedLevels.Contains(newLevel) && safeguard > 0);

			// registrar nivel
			playedLevels.Add(newLevel);

			// cargar nivel en juego
			print("Loading: " + newLevel);
			LoadMap(newLevel);
		}

		// cargar escena
		void LoadMap(string level)
		{
			print("Scene: " + (level));

			// cargar escena aplicando el lighting en otra escena
			ManagerScenes.loadScene(level, ManagerScenes.mode.Additive);

			StartCoroutine(LoadMapDelayed());
		}

		// cargar elementos de la escena estáticos
		IEnumerator LoadMapDelayed()
		{
			// esperar a activar la escena pedida
			yield return null;

			// recoger objetos estáticos/dinámicos en la escena (registro en board juagdor)
			player = FindObjectOfType<Player>();
			sled = player.gameObject;
			finish = FindObjectOfType<Finish>().gameObject;

			// mover cámara al centro
			cam.init(sled.transform, finish.transform.position);
		}

		// eliminar mapa
		void UnloadMap()
		{
			// Entries register themselves through Trash.Start. Only objects that carry Trash are
			// removed with the map.
			while (trash.Count > 0)
			{
				Destroy(trash[0]);
				trash.RemoveAt(0);
			}
		}

		protected override void end()
		{
			Transitions.instance.PreLoadScene("Menu");
		}
	}
}
