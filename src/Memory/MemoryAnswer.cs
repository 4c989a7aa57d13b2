/*
 * Marks its character as the drop target: while the pointer is over the collider, the controller's
 * characterN holds answerNumber for EndAnswer, and leaving resets it to -1 so a release elsewhere
 * submits nothing.
 */
using UnityEngine;

namespace Memory
{
    public class MemoryAnswer : MonoBehaviour
    {
        public Controller controller;
        public int answerNumber;
        public SpriteRenderer cloud;
        private Collider2D coll;
        private bool insideCollider = false;

        void Start()
        {
            coll = GetComponent<Collider2D>();
        }

        public void setEnabled(bool b)
        {
            coll.enabled = b;
            cloud.enabled = b;
        }

        void OnMouseEnter()
        {
            controller.characterN = answerNumber;
            
        }

        void OnMouseExit()
        {
            controller.characterN = -1;

        }
    }
}
