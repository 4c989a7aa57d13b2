/*
 * Forwards a mouse release on this object to the controller with its index i.
 */
using UnityEngine;

namespace Operations
{
    public class Basket : MonoBehaviour
    {
        public Controller controller;
        public int i;

        void OnMouseUp()
        {
            controller.AnswerStart(i);
        }
    }
}
