/*
 * Holds a launch point, cached from its transform at Start, and picks one of its direction targets
 * at random for the fruit launcher.
 */
using UnityEngine;
namespace NinjaFruit
{
    public class Position : MonoBehaviour
    {
        public Transform[] directions;
        public Vector2 position;

        public Vector2 getRandom()
        {
            return directions[Random.Range(0, directions.Length)].position;
        }

        // Use this for initialization
        void Start()
        {
            position = transform.position;
        }
    }
}
