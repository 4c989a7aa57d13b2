using UnityEngine;

namespace SnakesAndLaders
{
    /// <summary>
    /// One field of the board. Next and Previous are linked by the controller; jump, set in the
    /// scene, sends a player forward (ladder) or back (snake) to another field.
    /// </summary>
    public class Field : MonoBehaviour
    {
        [HideInInspector]
        public Field Next, Previous;
        public Field jump;
    }
}
