/*
 * Animates one target between its hidden and visible local positions and scales, with its trigger
 * enabled only while it is shown. A bullet hit scores through the shared controller. Hide disables
 * the collider and returns a slot to controller.counter, and the collider check makes Hide act
 * only once per showing, whether Spot's timer or GetHit calls it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace WaakAMole
{
    public class Pos : MonoBehaviour
    {
        public Vector3 hidden;
        public Vector3 visible;
        public float visibleScale = 1;
        public float hiddenScale = 1;
        private float duration = .2f;
        private Animator _anim;
        private BoxCollider2D col;
        private bool hit;
        public static Controller controller;
        public Vector3 splashPos;
        public Spot parent;
        public static AudioClip smashSound;

        // Use this for initialization
        void Start()
        {
            col = GetComponent<BoxCollider2D>();
            // The collider is enabled only while the target is shown, so hidden targets can't be
            // hit.
            col.enabled = false;
            _anim = gameObject.GetComponent<Animator>();
        }

        public void Show()
        {
            col.enabled = true;
            // Resets hit so that this showing can score once.
            hit = false;
            StartCoroutine(Move(hidden, visible, visibleScale));
        }

        public void Hide()
        {
            // Only the first of Spot's timer and GetHit gets past this check, so counter goes up
            // once per showing.
            if (!col.enabled)
                return;
            col.enabled = false;
            controller.counter++;
            StartCoroutine(Move(visible, hidden, hiddenScale));
        }

        private IEnumerator Move(Vector3 start, Vector3 end, float scale)
        {
            Vector3 scaleStart = transform.localScale, scaleEnd = Vector3.one * scale;
            float time = 0;
            while (time < duration)
            {
                // Time is advanced first, so the first frame already moves and the last lerp
                // reaches or passes 1; the snap after the loop sets the exact end values.
                time += Time.deltaTime;
                transform.localPosition = Vector3.Lerp(start, end, time / duration);
                transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, time / duration);
                yield return null;
            }
            transform.localPosition = end;
            transform.localScale = scaleEnd;
        }


        /// <summary>
        /// Whatever enters the trigger, here the bullet, is destroyed, and the first hit scores at
        /// once; the target hides after a 1 second hit animation.
        /// </summary>
        void OnTriggerEnter2D(Collider2D col)
        {
            Destroy(col.gameObject);
            if (hit)
                return;
            hit = true;
            StartCoroutine(GetHit(col.transform.position));
        }

        public IEnumerator GetHit(Vector3 hitPosition)
        {

            _anim.Play("Hit");
            ManagerSound.PlayEffect(smashSound);
            // splashPos is local to this target and is turned into a world point for the splash
            // and the score.
            controller.AddPoints(transform.TransformPoint(splashPos));
            yield return new WaitForSeconds(1);
            Hide();
        }
    }
}
