using UnityEngine;

namespace Sled
{
	public class Player : MonoBehaviour
	{
		public static ControllerScened controller;

		public float maxRotation = 20;

        public Animator anim;
        public Rigidbody2D body;

        public float slowDownReduction = 0.1f;
        public float stopedVelocity = 0.05f;

        public AudioClip slideSound;
        [HideInInspector]
        public ManagerSoundSource slideSource;


        float reduction;

        float midRotation;

        bool flying;
		 
		Vector3 startPosition;

		public bool launched;

		public bool inArea;

		// Partículas
		ParticleSystem ps;

		void Start()
		{
			// The angle halfway through the forbidden band. With maxRotation 20 it is 180. Angles
			// from 20 to 180 snap to 20, and angles from 180 to 340 snap to 340.
			midRotation = maxRotation + (360 - maxRotation * 2) / 2;

			// SlowDown keeps this share of the velocity on each call. With a reduction of 0.1, the
			// sled keeps 90% every frame the call happens.
			reduction = 1 - slowDownReduction;
			checkedCalled = false;

			startPosition = transform.position;
			transform.rotation = Quaternion.identity;

            // A looping slide sound is created once and paused. After that it is only paused or
            // resumed, so it is never started twice.
            slideSource = ManagerSound.PlaySound(slideSound, true, ManagerSound.CH_FIRST_FREE, ManagerSound.GROUP_EFFECTS, 2);
            slideSource.Pause(true);

			ps = GetComponentInChildren<ParticleSystem>();
        }

		void Update()
		{
			if (flying)
			{
				anim.SetFloat("JumpSpeed", body.velocity.y);
			}

			IsStoped();
			checkGrounded();
		}

		void FixedUpdate()
		{
			ClampRotation();
		}

		// Habilitar la velocidad del sled
		public void Launch(float speed)
		{
            anim.SetTrigger("Stop");
			body.AddForce(Vector2.right*speed, ForceMode2D.Impulse);
			launched = true;
            slideSource.Pause(false);
		}

		// Tecla para aplicar fuerza opuesta al movimiento: frenado
		public void SlowDown()
		{
			// comprobar que no está en el aire
			if (flying) return;

			// x velocidad en un frame
			body.velocity *= reduction;
		}

		// corregir errores en la rotación
		void ClampRotation()
		{
			float rot = transform.eulerAngles.z;

			// clampear rotación si no está dentro de un margen
			if (rot > maxRotation)
			{
				if (rot < midRotation)
				{
					transform.eulerAngles = new Vector3(0, 0, maxRotation);
				}
				else if (rot < 360 - maxRotation)
				{
					transform.eulerAngles = new Vector3(0, 0, 360 - maxRotation);
				}
			}
		}

		// mantener referencia a si se ha parado
		bool checkedCalled = false;
		void IsStoped()
		{
            if (!launched || checkedCalled) return;

            // Only the forward speed is checked. A sled moving backwards or stopped against a
            // slope also counts as stopped, and the result is reported only once per launch.
            if (body.velocity.x < stopedVelocity)
			{
				body.velocity = Vector2.zero;
				controller.CheckPosition(inArea);
				checkedCalled = true;

				// para para el sonido de arrastrar
				slideSource.Pause(true);
			}
		}

		// Reset
		public void Reset()
		{
			// reposicionar jugador y recolocar ángulo a 0
			transform.position = startPosition;
			transform.rotation = Quaternion.identity;
			checkedCalled = false;

			// resetear velocidad
			body.velocity = Vector2.zero;
			body.angularVelocity = 0;

			launched = false;

            // para para el sonido de arrastrar
            slideSource.Pause(true);
		}

        #region Ground detection

        void checkGrounded()
        {
            // The sled counts as grounded when something lies within 0.4 units below it along its
            // own down axis. Grounding follows the sled's tilt.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, -transform.up, 0.4f);
            if (hit.collider != null)
            {
                Debug.DrawRay(transform.position, -transform.up * 0.4f, Color.red);
                if (flying)
                {
					// para que resuene el sonido al caer
					slideSource.Pause(false);

					anim.SetBool("Grounded", true);
                }

                flying = false;
            }
            else
            {
                Debug.DrawRay(transform.position, -transform.up * 0.4f, Color.white);
                if (!flying)
                {
					// si comienza a cair interrumpe el sonido de sosnar el trineo
					slideSource.Pause(true);
					anim.SetBool("Grounded", false);
                }

                flying = true;
            }
        }

		void OnCollisionEnter2D(Collision2D col)
		{
			ps.transform.position = col.contacts[0].point;
			ps.Emit(5);
		}
        #endregion


    }
}
