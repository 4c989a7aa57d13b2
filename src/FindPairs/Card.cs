using UnityEngine;

namespace FindPairs
{
    /// <summary>
    /// One card of the board; its picture shows only while it is face up. Needs a Collider2D for
    /// the clicks.
    /// </summary>
    public class Card : MonoBehaviour
    {
        public SpriteRenderer picture;
        public SpriteRenderer back;

        int id;
        int pos;
        Controller controller;
        bool faceUp;
        bool matched;

        /// <summary>
        /// Deals the card face down with picture number id; pos is its index in the controller's
        /// cards.
        /// </summary>
        public void SetImage(int id, int pos, Sprite sprite, Controller controller)
        {
            this.id = id;
            this.pos = pos;
            this.controller = controller;
            picture.sprite = sprite;
            matched = false;
            Turn(false);
        }

        void OnMouseDown()
        {
            if (faceUp || matched)
                return;

            Turn(true);
            ManagerSound.PlayEffect(controller.cardFlipSound);
            controller.FlipCard(id, pos);
        }

        /// <summary>
        /// The card is part of a found pair and stays face up.
        /// </summary>
        public void Action()
        {
            matched = true;
        }

        public void startFlipBack()
        {
            Turn(false);
        }

        public void Hide()
        {
            matched = false;
            Turn(false);
        }

        void Turn(bool up)
        {
            faceUp = up;
            picture.enabled = up;
            back.enabled = !up;
        }
    }
}
