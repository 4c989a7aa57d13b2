using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WaakAMole
{
    /// <summary>
    /// A hole holding several Pos children; at most one is shown at a time, and index is -1 while
    /// none is.
    /// </summary>
    public class Spot : MonoBehaviour
    {
        Pos[] poses;
        private int index;
        // Use this for initialization
        void Start()
        {
            poses = new Pos[transform.childCount];
            for (int i = 0; i < transform.childCount; i++)
            {
                poses[i] = transform.GetChild(i).GetComponent<Pos>();
                poses[i].parent = this;
            }
            index = -1;
        }

        #region Timer

        /// <summary>
        /// Returns false without change when a target is already out, which the Controller's spawn
        /// loop tries again on the next frame.
        /// </summary>
        public bool Show(float time)
        {
            if (index != -1)
                return false;

            index = Random.Range(0, poses.Length);
            poses[index].Show();
            StartCoroutine(Hide(time));
            return true;
        }

        /// <summary>
        /// Real-time wait, so the show time ignores Time.timeScale.
        /// </summary>
        IEnumerator Hide(float time)
        {
            yield return new WaitForSecondsRealtime(time);
            poses[index].Hide();
            index = -1;
        }
        #endregion
    }
}
