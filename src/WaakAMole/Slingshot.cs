using System.Collections;
using UnityEngine;

namespace WaakAMole
{
    /// <summary>
    /// Drag-to-aim slingshot: it follows the pointer horizontally while held and fires on release
    /// if it was pulled down.
    /// </summary>
    public class Slingshot : MonoBehaviour
    {
        // Public Variables
        public GameObject bullet;
        public Camera mainCamera;
        public Animator animator;
        public AudioClip throwSound;

        /// <summary>
        /// These statics are set by the Controller and read by every Bullet, so only one slingshot
        /// setup exists at a time.
        /// </summary>
        public static AnimationCurve scaleCurve;
        public static AnimationCurve positionCurve;
        public static Transform topPosition, startPosition;
        public static float shotDuration;
        public float shotCooldown;


        [Header("Private")]
        // Private Variables
        public Vector3 pressPosition;
        public Vector3 releasePosition;
        public bool following;
        public float reloadingTime = 0;
        public Vector3 slingStartingPos;
        public bool ready;

        // Cooldown State
        public bool cooldown;

        // MonoBehaviour Methods

        private void Start()
        {
            slingStartingPos = transform.position;
            ready = false;
            cooldown = false;

            // Find references if there isn't one
            if (mainCamera == null)
            {
                mainCamera = Camera.main;
            }

            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }
        }

        // Clicked the slingshot
        private void OnMouseDown()
        {
            pressPosition = Input.mousePosition;
            following = true;
        }


        // Released it
        private void OnMouseUp()
        {
            // Get a reference to Release Position
            releasePosition = Input.mousePosition;
            following = false;

            // Shoot here
            if (ready)
            {
                Shoot();
            }

            // ready is cleared on every release, so a new drag is needed to charge again.
            ready = false;
            animator.SetBool("Charging", ready);

        }


        // Update the slingshot position so it follow the mouse on the screen
        // Only if the slingshot is fllowing is true
        private void Update()
        {
            if (following)
            {
                // Only x follows the pointer; y is kept at the starting height. Charging means the
                // pointer is now below where it was pressed.
                var t = (Vector2)mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, mainCamera.nearClipPlane));
                t.y = slingStartingPos.y;
                transform.position = t;

                ready = pressPosition.y > Input.mousePosition.y;
                animator.SetBool("Charging", ready);
            }
        }

        // Shoot the slingshot
        private void Shoot()
        {
            // Check state
            if (cooldown) return;

            // Shot creation
            var shot = Instantiate(bullet);
            shot.transform.position = startPosition.position;

            // Start cooldown timer
            cooldown = true;
            animator.SetTrigger("Fire");
            ManagerSound.PlayEffect(throwSound);
            StartCoroutine(Reload());

            shot.GetComponent<Bullet>().Init();
        }

        IEnumerator Reload()
        {
            // The controller sets shotCooldown at its start, which may come after this one's.
            yield return new WaitForSeconds(shotCooldown);
            cooldown = false;
        }
    }
}
