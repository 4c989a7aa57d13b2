/*
 * Keeps the camera at a fixed offset from the sled after a preview pass set up by init. During the
 * preview the view zooms by sizePreview, pans toward the finish x and returns at double speed. It
 * then restores size and position, enables the launch bar through controller and starts following
 * in Update.
 */
using System.Collections;
using UnityEngine;

namespace Sled
{
    public class CameraFollowTarget : MonoBehaviour
    {
        public Transform target;

        /// <summary>
        /// Subtracted from the target, so the camera sits 3 right, 2 up and at z minus 10 from it.
        /// </summary>
        Vector3 offset = new Vector3(-3, -2, 10);

        public float speed = 5;

		Vector3 finish;

		bool inAnimation = true;

		public float sizePreview;

		[HideInInspector]
        public ControllerScened controller; // game controller

		void Awake()
		{
			

		}

		// para que inicie la posición y no salga al revés
		public void init(Transform _target, Vector3 finishPos)
		{
			target = _target;
			transform.position = target.position - offset;

			// The preview goal keeps the target's height and depth and takes only the finish x.
			finish = target.position;
			finish.x = finishPos.x;

			PreviewAnimation();
		}

         
        void Update()
        {
            if (!inAnimation && target != null)
			{
				transform.position = target.position - offset;
			}
        }

		public void PreviewAnimation()
		{
			StartCoroutine(previewAnimation());
		}

		IEnumerator previewAnimation()
		{
			inAnimation = true;
			GetComponent<Camera>().orthographicSize *= sizePreview;

			Vector3 start = transform.position;
			bool looping = true;
			while (looping)
			{
				// go finish
				Vector3 newPos = (finish - transform.position).normalized;
				newPos.z = 0;
				transform.position += newPos * speed * Time.deltaTime;

				// Arrival is judged on x alone, within one unit.
				if (Mathf.Abs(transform.position.x - finish.x) < 1)
				{
					looping = false;
				}

				yield return null;
			}

			looping = true;
			while (looping)
			{
				// return start
				Vector3 newPos = (start - transform.position).normalized;
				newPos.z = 0;
				transform.position += speed * 2 * Time.deltaTime * newPos;

				if (Mathf.Abs(transform.position.x - start.x) < 1)
				{
					looping = false;
				}

				yield return null;
			}

			GetComponent<Camera>().orthographicSize /= sizePreview;
			transform.position = start;

			controller.EnableLaunchBar();
			inAnimation = false;

			yield return new WaitForSeconds(1);
		}
	}
}
