/*
 * Runs a memory pairs game: each level turns on the first levels[k] cards, deals pairs of a shared
 * image id to random positions, and matches two successive flips that the cards report through
 * FlipCard. A match scores points and, once every pair of the level is found, starts the next
 * level; a mismatch turns both cards back after a delay. currentLevel is advanced after dealing,
 * so during play levels[currentLevel - 1] is the level being played. The main camera is lerped to
 * per-level values, and to final values when the game ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace FindPairs
{
    public class Controller : Game
    {

        [Space]
        public AudioClip cardFlipSound;
        /// <summary>
        /// Number of active cards per level; once every entry has been played, the last entry is
        /// dealt again.
        /// </summary>
        public int[] levels;
        public CameraValues[] cameraValues;
        public Sprite[] images;

        public GameObject[] cards;

        int pairsFound = 0;
        public int pointsPair;
        public int pointsLevel;
        public float waitTimeOnError;

        [Header("Camera")]
        public float zoomOutTime;
        public CameraValues finalCameraValues;
        public float finalZoomOutTime;
        [Serializable]
        public class CameraValues
        {
            public float size;
            public Vector3 position;
        }

        /// <summary>
        /// Image id of the first card of a pending flip pair, or -1 when none is waiting; lastPos
        /// is that card's index in cards.
        /// </summary>
        int lastFliped = -1;
        int lastPos = -1;

        protected override void initialization()
        {
            StartCoroutine(NextLevel());
        }

        IEnumerator NextLevel()
        {
            if (currentLevel != 0)
            {
                yield return new WaitForSeconds(1);
            }

            // Past the last entry currentLevel is left unchanged, so the final card count repeats
            // and levels[currentLevel - 1] stays valid in FlipCard.
            if (currentLevel == levels.Length)
            {
                // end

                CreateCards(levels[currentLevel - 1]);
            }
            else
            {
                ManagerSound.PlayEffect(levelUpSound);
                CreateCards(levels[currentLevel]);

                if (currentLevel < cameraValues.Length - 1)
                {
                    StartCoroutine(CameraZoomOut(zoomOutTime, cameraValues[currentLevel], null));
                }

                currentLevel++;
                AnalyticsEvent.LevelUp(Menu.Controller.lastGame);
            }
        }

        void CreateCards(int n)
        {
            List<int> cardNumber = new List<int>();
            for (int i = 0; i < cards.Length; i++)
            {
                if (i < n)
                {
                    cardNumber.Add(i);
                    cards[i].SetActive(true);
                }
            }

            for (int i = n; i < cards.Length; i++)
            {
                cards[i].GetComponent<Card>().Hide();
                cards[i].SetActive(false);
            }

            int currImage = 0;

            // Each pass deals one image id to two random remaining positions, so the loop relies
            // on n being even. Ids wrap with images.Length: for example, n = 6 with two images
            // gives ids 0, 1, 0, and the four cards with id 0 all match one another.
            while (cardNumber.Count != 0)
            {
                Sprite newSprite = images[currImage];

                int i = UnityEngine.Random.Range(0, cardNumber.Count);
                cards[cardNumber[i]].GetComponent<Card>().SetImage(currImage, cardNumber[i], newSprite, this);
                cardNumber.RemoveAt(i);

                i = UnityEngine.Random.Range(0, cardNumber.Count);
                cards[cardNumber[i]].GetComponent<Card>().SetImage(currImage, cardNumber[i], newSprite, this);
                cardNumber.RemoveAt(i);

                currImage++;
                currImage %= images.Length;
            }
        }

        public void FlipCard(int id, int pos)
        {
            if (gameFinished) return;

            if (lastFliped == -1)
            {
                lastFliped = id;
                lastPos = pos;
            }
            else
            {
                if (lastFliped == id)
                {
                    cards[pos].GetComponent<Card>().Action();
                    cards[lastPos].GetComponent<Card>().Action();

					#region Scoring

					Store.instance.wallet.ScorePoints(cards[pos].transform.position, pointsPair);
					Store.instance.wallet.ScorePoints(cards[lastPos].transform.position, pointsPair);

					ManagerSound.PlayEffect(goodSound);

                    pairsFound++;
                    // With a levels entry of 8, the level ends on the fourth pair, which adds
                    // pointsLevel on top of pointsPair.
                    if (pairsFound * 2 == levels[currentLevel - 1])
                    {
                        StartCoroutine(NextLevel());
                        addScore(pointsLevel + pointsPair);
                        pairsFound = 0;
                    }
                    else
                    {
                        addScore(pointsPair);
                    }

					#endregion
                }
                else
                {
                    ManagerSound.PlayEffect(wrongSound);

                    // The flip pair is cleared right below, so new flips are accepted while these
                    // two cards wait waitTimeOnError before turning back.
                    StartCoroutine(TurnBackOnError(lastPos, pos));
                }
                lastFliped = -1;
                lastPos = -1;
            }
        }

        IEnumerator TurnBackOnError(int card1, int card2)
        {
            yield return new WaitForSeconds(waitTimeOnError);

            cards[card1].GetComponent<Card>().startFlipBack();
            cards[card2].GetComponent<Card>().startFlipBack();
        }

        protected override void end()
        {
            StartCoroutine(CameraZoomOut(finalZoomOutTime, finalCameraValues, null));
        }


        /// <summary>
        /// Lerps orthographic size and position from their values at the start toward value over
        /// time seconds, then invokes a if it is given.
        /// </summary>
        IEnumerator CameraZoomOut(float time, CameraValues value, Action a)
        {
            float timer = 0;

            Camera cam = Camera.main;
            Transform pos = cam.transform;
            float _size = cam.orthographicSize;
            Vector3 _position = cam.transform.position;

            while (timer < time)
            {
                yield return null;

                cam.orthographicSize = Mathf.Lerp(_size, value.size, timer / time);
                pos.position = Vector3.Lerp(_position, value.position, timer / time);
                timer += Time.deltaTime;
            }

            if (a != null) a();
        }
    }
}
