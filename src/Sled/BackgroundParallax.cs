/*
 * Offsets a background by the main camera's movement since Start, scaled by movementFactor.
 */
using UnityEngine;

namespace Sled
{
    public class BackgroundParallax : MonoBehaviour
    {
        public float movementFactor;

        Transform cam;
        Vector3 camStartPos;
        Vector3 startPos;

        void Start()
        {
            startPos = transform.position;
            cam = Camera.main.transform;
            camStartPos = cam.position;
        }

        void LateUpdate()
        {
            Vector3 newPos = (cam.position - camStartPos) * movementFactor;
            // Height follows the camera fully: with factor 0.5, a camera move of (10, 4) shifts
            // the layer by (5, 4).
            newPos.y = (cam.position - camStartPos).y;
            transform.position = startPos + newPos;
        }
    }
}
