/*
 * Clicking the die asks the shared controller to roll.
 */
using UnityEngine;

namespace SnakesAndLaders
{
    public class Dice : MonoBehaviour
    {
        public static Controller contr;
        private void OnMouseDown()
        {
            contr.RollDice();
        }

    }
}
