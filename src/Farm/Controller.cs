using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Farm
{
	public class Controller : Game
	{
		//Transforms donde generar las plantas
		public Transform spotParent;
		Transform[] spots;

		// Color cuando está seleccionado
		public Color colorSelected;

		[Header("Personajes")]
		public Transform charactersParent;
		Animator[] characters;

		[Serializable]
		public class ImageSet
		{
			public Sprite Hueco;    //Imagen de la plantación vacía
			public Sprite Semilla;  //Imagen de la tierra tras plantar
			public Sprite Regado;   //Imagen de la tierra tras regar
			public Sprite Recogido; //Imagen tras recoger
		}
		[Header("Plantas")]
		public ImageSet[] plantas;
		//Lista de referencias a los Transforms porque el key=index
		public List<int> refs;

		// vegetable a instanciar
		public GameObject vegetable;
		[Header("Estados/Herramientas")]
		public Sprite seed;
		public Sprite water;
		public Sprite shovel;
		public Sprite error;

		[Header("Sonidos")]
		public AudioClip seedAudio;
		public AudioClip waterAudio;
		public AudioClip shovelAudio;
		public AudioClip levelUpAudio;

		[Space]
		public GameObject crate;
		[HideInInspector]
		public Vector3 cratePos;

		public float deadTime;
		public Sprite clockDead;

		// Tiempo entre cada aparición, mínimo 3
		public float time = 10;

		// herramienta seleccionada
		public int state = -1; // -1: select tool 
								// 0: seed, 
								// 1: water,
								// 2: recolect,
		public Image[] tools;

		// puntuación por vegetal
		public int pointVegetable;

		// Transform de las imagenes de zanahorias
		public Transform CrateRadishesParent;
		SpriteRenderer[] crateRadishes;

		int radishCount = 0;

		protected override void initialization()
		{
			Vegetable.contr = this;
			cratePos = crate.transform.position;
			refs = new List<int>();

			// guardar spots
			spots = new Transform[spotParent.childCount];
			for (int i = 0; i < spots.Length; i++)
			{
				spots[i] = spotParent.GetChild(i);
				refs.Add(i);
			}

			// personajes
			if (charactersParent != null)
			{
				characters = new Animator[charactersParent.childCount];
				for (int i = 0; i < characters.Length; i++)
				{
					characters[i] = charactersParent.GetChild(i).GetComponent<Animator>();
				}
			}

			// generación de vegetales
			float saveTime = time;
			time = 2;
			StartCoroutine(generate());

			time = saveTime;

			// herramienta a seleccionar
			state = -1;

			foreach (SpriteRenderer r in CrateRadishesParent.GetComponentsInChildren<SpriteRenderer>())
				r.enabled = false;
		}

		//Función de generación de plantas
		IEnumerator generate()
		{
			// Each run spawns one plant and then starts itself again. Once the game has finished
			// it stops starting new runs.
			if (!gameFinished)
			{
				//Tiempo de aparición
				yield return new WaitForSeconds(time);

				//Índice random para tomar su ref
				int i = UnityEngine.Random.Range(0, refs.Count);

				// creación del plantón
				GameObject t = Instantiate(vegetable);
				t.transform.position = spots[refs[i]].transform.position;

				// iniciar gameObject
				t.GetComponent<Vegetable>().init(refs[i], deadTime, plantas[UnityEngine.Random.Range(0, plantas.Length)]);
				refs.RemoveAt(i);

				// comprobar si quedan referencias para generar
				yield return new WaitWhile(() => refs.Count == 0);

				//Incremento de velocidad
				time = Mathf.Max(time * 0.8f, 3);
				StartCoroutine(generate());
			}
			else
			{
				yield return null;
			}
		}

		// sobreescribe la ref de la que se ha destruido
		public void addRef(int i)
		{
			refs.Add(i);
		}

		// setState(int): cambio de herramienta seleccionada
		public void setState(int i)
		{
			if (state == i)
			{
				// no hacer nada
				return;
			}
			else if (state == -1)
			{
				// color toolgle
				tools[i].color = colorSelected;

				state = i;
			}
			else
			{
				// color normal toolgle
				tools[state].color = Color.white;
				// color batuta toolgle
				tools[i].color = colorSelected;

				state = i;
			}
		}

		// aumentar el número de zanahorias almacenadas
		public void increaseCrateRaddishes(Sprite spr)
		{
			if (radishCount >= CrateRadishesParent.childCount) return;

			SpriteRenderer r = CrateRadishesParent.GetChild(radishCount++).GetComponent<SpriteRenderer>();
			r.sprite = spr;
			r.enabled = true;
		}

		// Animación de personajes
		public void Animate(bool good)
		{
			if (characters != null)
			{
				for (int i = 0; i < characters.Length; i++)
				{
					characters[i].SetTrigger(good ? "Good" : "Wrong");
				}
			}
		}
	}
}
