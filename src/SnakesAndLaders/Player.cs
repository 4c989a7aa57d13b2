using System.Collections;
using UnityEngine;

namespace SnakesAndLaders
{
    /// <summary>
    /// A player's token; computer players (IA) roll by themselves.
    /// </summary>
    public class Player : MonoBehaviour
    {
        public static AudioClip movementSound;

        [HideInInspector]
        public Controller contr;
        [HideInInspector]
        public bool IA;
        public AudioClip nameClip;
        public SpriteRenderer sr;

        private Field field;

        /// <summary>
        /// Stands on the field a little apart from its centre, so tokens on one field don't hide
        /// each other.
        /// </summary>
        public void SetField(Field f)
        {
            field = f;
            Vector3 offset = Quaternion.Euler(0, 0, Random.Range(0f, 360f)) * Vector3.up * Random.Range(0f, contr.maxPositionOffset);
            transform.position = f.transform.position + offset;
        }

        /// <summary>
        /// movements is the dice face index, 0 to 5, so the token moves 1 to 6 fields.
        /// </summary>
        public void Move(int movements)
        {
            StartCoroutine(MoveRoutine(movements + 1));
        }

        IEnumerator MoveRoutine(int steps)
        {
            for (int i = 0; i < steps && field.Next != null; i++)
            {
                yield return StartCoroutine(Step(field.Next));
            }

            if (field.jump != null)
            {
                yield return StartCoroutine(Step(field.jump));
            }

            if (field.Next == null)
            {
                contr.EndGame();
            }
            else
            {
                contr.EndTurn();
            }
        }

        IEnumerator Step(Field to)
        {
            ManagerSound.PlayEffect(movementSound);
            Vector3 from = transform.position;
            float timer = 0;
            while (timer < contr.moveTime)
            {
                transform.position = Vector3.Lerp(from, to.transform.position, contr.moveCurve.Evaluate(timer / contr.moveTime));
                timer += Time.deltaTime;
                yield return null;
            }
            SetField(to);
        }
    }
}
