using UnityEngine;

namespace Menu
{
    public class Controller : MonoBehaviour
    {
        /// <summary>
        /// The game last launched, named in the games' analytics events.
        /// </summary>
        public static string lastGame;
    }
}
