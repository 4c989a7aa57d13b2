/*
 * Moves a slingshot shot from the sling's start point to its top point over
 * Slingshot.shotDuration, shaping position and scale with the shared curves, then destroys itself.
 * Init starts it.
 */
using System.Collections;
using UnityEngine;

namespace WaakAMole {

	public class Bullet : MonoBehaviour {

		public void Init() {
			StartCoroutine(MoveBullet());
		}

		public IEnumerator MoveBullet() {
			var bulletT = transform;
			Vector3 start = Slingshot.startPosition.position, end = Slingshot.topPosition.position;
			var time = 0f;
			while (time < Slingshot.shotDuration) {
				var r = time / Slingshot.shotDuration;
				bulletT.position = Vector3.Lerp(start, end, Slingshot.positionCurve.Evaluate(r));
				bulletT.localScale = Slingshot.scaleCurve.Evaluate(r) * Vector3.one;
				yield return null;
				time += Time.deltaTime;
			}

			Destroy(gameObject);
		}

		private void OnDestroy() {
			StopAllCoroutines();
		}
	}
}
