/*
 * Passes mouse clicks on a tile's collider to the controller, with the index given in setRefs.
 */
using UnityEngine;

namespace MatchRotation
{
    public class Division : MonoBehaviour
    {
        int index;
        Controller parent;

        public void setRefs(Controller parent, int index)
        {
            this.index = index;
            this.parent = parent;
        }

        void OnMouseDown()
        {
            parent.rotateSingle(index);
        }
    }
}
