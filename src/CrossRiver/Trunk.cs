using System.Collections;
using UnityEngine;

namespace CrossRiver
{
    /// <summary>
    /// A log in the river, parent of its answer text. Only the current step's logs take clicks.
    /// </summary>
    public class Trunk : MonoBehaviour
    {
        public static Controller controller;

        // Place 0 to 2 of this log in its row
        public int i;
        public float sinkDepth = 2;

        private bool active;
        private Vector3 startPosition;

        void Awake()
        {
            startPosition = transform.localPosition;
        }

        void OnMouseDown()
        {
            if (active)
            {
                controller.clickTrunk(i);
            }
        }

        /// <summary>
        /// A sunk log is back in place when it is made active again.
        /// </summary>
        public void setActive(bool active)
        {
            this.active = active;
            if (active)
            {
                StopAllCoroutines();
                transform.localPosition = startPosition;
            }
        }

        public void Sink(float time)
        {
            StartCoroutine(SinkRoutine(time));
        }

        IEnumerator SinkRoutine(float time)
        {
            float timer = 0;
            while (timer < time)
            {
                timer += Time.deltaTime;
                transform.localPosition = Vector3.Lerp(startPosition, startPosition + Vector3.down * sinkDepth, timer / time);
                yield return null;
            }
        }
    }
}
