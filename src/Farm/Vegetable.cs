using System.Collections;
using UnityEngine;

namespace Farm
{
	public class Vegetable : MonoBehaviour
	{
		public static Controller contr;

		public static Vector3 offset = new Vector3(-1, 1, 0);

		// imagenes del vegetal y huecos (referencias en el controller)
		Controller.ImageSet images;
		// state: [0: Hole,1: Seed,2: Rayego, 3: Regado]
		int state;

		// tiempo de espera antes de destruir si no se ha cuidado
		[HideInInspector]
		public float time;
		int id; // referencia en el controller de Spots con su Transform
		float deadTime;

		//Corrutina de espera para guardar referencia y parar el tiempo
		IEnumerator routine;

		// Referencias a elementos de la planta (componentes internos)
		public SpriteRenderer vegRenderer;

		[Header("Clock")]
		public GameObject clockParent;
		public SpriteRenderer clockRenderer;
		public SpriteRenderer stateRenderer;
		public Transform timeRenderer;

		Vector3 startScale;

		float _time;
		bool dead = false;

		/// <summary>
		/// The controller sets contr before any plant is created, and init reads it right away.
		/// </summary>
		public void init(int id, float deadTime, Controller.ImageSet images)
		{
			this.id = id;
			this.deadTime = deadTime;
			this.images = images;
			this.state = 0;

			vegRenderer.sprite = images.Hueco;
			stateRenderer.sprite = contr.seed;

			startScale = timeRenderer.localScale;

			StartCoroutine(routine = waitAction());
		}

		/// <summary>
		/// Runs for time seconds while the clock bar grows from zero to its full scale. If the
		/// plant is not harvested by then it is marked dead, shows the error icon for deadTime * 4
		/// seconds, and then frees its spot.
		/// </summary>
		IEnumerator waitAction()
		{
			_time = 0;
			// OnMouseUp sets _time back to 0 after every step done, so each correct tool use gives
			// a full new countdown.
			while (_time < time)
			{
				yield return null;
				_time += Time.deltaTime;
				timeRenderer.localScale = (_time / time) * startScale;
			}

			//Si no se ha cuidado durante el tiempo de espera, morir
			clockRenderer.sprite = contr.error;
			stateRenderer.sprite = null;
			dead = true;

			yield return new WaitForSeconds(deadTime * 4);

			contr.addRef(id); //Sobreescribe esta referencia en el controlador
			Destroy(gameObject);
		}


		public void OnMouseUp()
		{
			// controlar que no sea llamado después de haber acabado o cuando está muerto
			if (dead || contr.gameFinished) return;

			// solo interactuar si la herramienta seleccionada coincide con el estado
			if (state != contr.state) return;

			// Siguiente estado
			// cambiar imagenes y sonidos

			switch (state)
			{
				case 0:
					vegRenderer.sprite = images.Semilla;
					stateRenderer.sprite = contr.water;

					ManagerSound.PlayEffect(contr.seedAudio);

					break;

				case 1:
					vegRenderer.sprite = images.Regado;
					stateRenderer.sprite = contr.shovel;

					ManagerSound.PlayEffect(contr.waterAudio);

					break;

				default: // en estado 2
					vegRenderer.sprite = images.Recogido;
					contr.addScore(contr.pointVegetable);

					//Apagar reloj y parar tiempo
					clockParent.SetActive(false);
					// Stopping the countdown here keeps it from freeing the spot a second time
					// while Collect is already running.
					StopCoroutine(routine);

					//Guardar scoreEvent
					Store.instance.wallet.ScorePoints(transform.position, contr.pointVegetable);

					ManagerSound.PlayEffect(contr.shovelAudio);
					ManagerSound.PlayEffect(contr.levelUpAudio);

					StartCoroutine(Collect());
					break;
			}

			_time = 0;
			state++;
		}

		/// <summary>
		/// Flies the harvested plant to the crate over deadTime seconds. dead is set so no more
		/// clicks count, and the spot is freed only when the plant arrives.
		/// </summary>
		IEnumerator Collect()
		{
			_time = 0;
			dead = true;
			Vector3 targetPos = contr.crate.transform.position;
			Vector3 startPos = transform.position;
			while (_time < deadTime)
			{
				transform.position = Vector3.Lerp(startPos, targetPos, _time / deadTime);

				_time += Time.deltaTime;
				yield return null;
			}

			contr.addRef(id); //Sobreescribe esta referencia en el controlador
			contr.increaseCrateRaddishes(vegRenderer.sprite);
			Destroy(gameObject);
		}
	}
}
