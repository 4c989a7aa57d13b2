/*
 * A single picture cell. It holds its grid position and picture id, fades its picture out and in
 * when the controller assigns a new one, and tints its shadow image when marked. It forwards
 * pointer events to the shared static controller, and disabled blocks them while a picture is
 * changing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Crosswords {
    public class Grid : MonoBehaviour {
        /// <summary>
        /// id is the picture's index in the controller's gridImage, or -1 for a blank cell.
        /// </summary>
        public int id, i, j;

        public Image shadow;
        public Image simbol;

        /// <summary>
        /// Stays true until the first picture is set, so that picture skips the fade-out.
        /// </summary>
        private bool first;
        public static Controller controller;
        public static Color MarkColor;
        public static Color GridColor;
        bool disabled = false;

        IEnumerator markRoutine;

        void Start() {
            shadow.color = ManagerPalette.Transparent;
        }

        public void init(int i, int j) {
            // Uses the first two children as the shadow and picture images when none are assigned.
            if (shadow == null) {
                shadow = transform.GetChild(0).GetComponent<Image>();
            }

            if (simbol == null) {
                simbol = transform.GetChild(1).GetComponent<Image>();
            }

            first = true;

            this.i = i;
            this.j = j;
        }

        public void setImage(int id, Sprite image) {
            // The cell is disabled while changing; a null image leaves it disabled, so blank cells
            // ignore input.
            disabled = true;
            this.id = id;
            
            if (image == null)
                simbol.color = ManagerPalette.Transparent;
            else if (!first) {
                StartCoroutine(FadeOut(image));
            }
            else {
                first = false;
                simbol.sprite = image;
                disabled = false;
                // Half of TransDuration, scaled by 0.9 to 1 so cells finish slightly apart; e.g.
                // 0.7 gives 0.315 to 0.35 s.
                float time = Controller.TransDuration * Random.Range(0.9f, 1f) * 0.5f;
                StartCoroutine(FadeIn(true, time));
            }
        }

        IEnumerator FadeOut(Sprite image) {
            yield return Controller.TransStartWaitYield;
            float timer = 0;
            float time = Controller.TransDuration * Random.Range(0.9f, 1f) * 0.5f;
            while (timer < time) {
                yield return null;
                timer += Time.deltaTime;
                simbol.color = Color.Lerp(GridColor, ManagerPalette.Transparent, Controller.TransCurve.Evaluate(timer / time));
            }
            // The sprite is swapped only after the old one has faded out, and the cell is enabled
            // again before the fade-in.
            simbol.sprite = image;
            disabled = false;

            StartCoroutine(FadeIn(false, time));
        }
        IEnumerator FadeIn(bool wait, float time) {
            simbol.color = ManagerPalette.Transparent;
            // The first fill waits the shared delay plus one fade length, the same wait later
            // pictures spend in FadeOut, so both start together.
            if (wait) {
                yield return Controller.TransStartWaitYield;
                yield return new WaitForSecondsRealtime(time);
            }
            float timer = 0;
            while (timer < time) {
                yield return null;
                timer += Time.deltaTime;
                simbol.color = Color.Lerp(GridColor, ManagerPalette.Transparent, 1 - Controller.TransCurve.Evaluate(timer / time));
            }
            // Ends fully opaque white whatever the curve's last value is.
            simbol.color = Color.white;
        }

        bool marked;
        public void Mark() {
            // marked makes Mark and Clear no-ops when repeated, and any running shadow fade is
            // stopped first so two fades never write the colour at once.
            if (marked)
                return;

            marked = true;
            if (markRoutine != null)
                StopCoroutine(markRoutine);
            StartCoroutine(markRoutine = MarkShadow(ManagerPalette.Transparent, MarkColor));
        }

        public void Clear() {
            if (!marked)
                return;

            marked = false;
            if (markRoutine != null)
                StopCoroutine(markRoutine);
            StartCoroutine(markRoutine = MarkShadow(MarkColor, ManagerPalette.Transparent));
        }

        IEnumerator MarkShadow(Color fr, Color to) {
            float timer = 0;
            while (timer < Controller.MarkTime) {
                yield return null;
                timer += Time.deltaTime;
                // Blends linearly over MarkTime, then sets the exact target colour.
                shadow.color = Color.Lerp(fr, to, timer / Controller.MarkTime);
            }
            shadow.color = to;
        }

        public void PointerDownCallback() {
            if (disabled) return;
            controller.firstGrid(this);
        }

        public void PointerEnterCallback() {
            if (disabled) return;
            controller.midGrid(this);
        }

        public void PointerUpCallback() {
            if (disabled) return;
            controller.lastGrid();
        }
    }
}
