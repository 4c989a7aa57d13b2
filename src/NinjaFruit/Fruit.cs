/*
 * A launched fruit that carries a digit. It shows its value and removes itself after 4 seconds. If
 * the pointer passes over it while the controller reports slashing, it reports its value, splits
 * into two flying halves and is destroyed.
 */
using UnityEngine;
using TMPro;
namespace NinjaFruit
{
    public class Fruit : MonoBehaviour
    {
        public Controller father;
        public GameObject slashed;
        TextMesh text;
        public int value;

        // Use this for initialization
        void Start()
        {
            text = GetComponentInChildren<TextMesh>();
            // Start runs after Controller.createFruit has set value, so the text shows the
            // assigned digit.
            text.text = value + System.String.Empty;
            Destroy(gameObject, 4);
        }

        void OnMouseOver()
        {
            if (father.slashing)
            {
                GameObject slas = Instantiate(slashed);
                father.slashFruit(value, transform.position);
                text.text = string.Empty;
                Vector2 vel = GetComponent<Rigidbody2D>().velocity;
                GameObject toQuit = slas.transform.GetChild(0).gameObject;
                toQuit.transform.position = transform.position;
                Rigidbody2D rb = toQuit.GetComponent<Rigidbody2D>();
                // The two halves take the fruit's velocity scaled by 1.2 in opposite directions,
                // each with a sideways impulse.
                rb.velocity = vel * 1.2f;
                rb.AddForce(Vector2.left, ForceMode2D.Impulse);

                toQuit = slas.transform.GetChild(1).gameObject;
                toQuit.transform.position = transform.position;
                rb = toQuit.GetComponent<Rigidbody2D>();
                rb.velocity = -vel * 1.2f;
                rb.AddForce(Vector2.right, ForceMode2D.Impulse);
                Destroy(gameObject);
            }
        }
    }
}
