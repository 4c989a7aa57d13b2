/*
 * A maze cell that reports its correct flag and id to the shared static controller when clicked.
 */
using UnityEngine;
namespace Maze
{
	public class Casilla : MonoBehaviour
	{
        public SpriteRenderer sombra;
        public SpriteRenderer camino;
        public static Controller contr{ get; set; }
        public bool correct { get; set; }
        public int id { get; set; }

        public void pintarCamino(Color c, int order)
        {
            // The path uses even sorting orders and the shade the odd one above; for example,
            // order 0 gives 2 and 3. Painting also clears correct.
            camino.sortingOrder = (order + 1) * 2;
            sombra.sortingOrder = ((order + 1) * 2) + 1;
            sombra.color = c;
            correct = false;

        }

        void OnMouseUp()
        {
            contr.Contestar(correct, id);
        }
    }
}
