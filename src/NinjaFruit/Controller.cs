/*
 * Runs a fruit-slashing number game: a target digit is shown on the HUD board, fruits carrying
 * digits are launched in timed waves, and slashing the fruit with the target digit scores.
 * launchFruits schedules itself again after each wave. levelUp, when it runs, repeatedly shortens
 * the wait range and raises launch speed. Each fruit calls slashFruit back through its father
 * field, and a correct slash sets correctAnswer so the next wave draws a new target. update stores
 * the mouse button in slashing, which each fruit reads to decide whether a hovered fruit is cut.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Menu;
using TMPro;

namespace NinjaFruit
{
    public class Controller : Game
    {
        public GameObject fruit;
        public Position[] starts;
        public int pointsGood = 10;
        public int pointsBad = 5;
        public int minBurst;
        public int maxBurst;
        public float minTime;
        public float maxTime;
        public float minGrav;
        public float maxGrav;
        public float minVel;
        public float maxVel;
        public float increaseTime;
        public float increaseAmount;
        public int increaseTimes;
        public GameObject background;  
        public AudioClip slashSound;
        public ParticleSystem particle;
        Transform particleTrans;
        public bool slashing;
        //------------------  Private Variables------------
        private GameObject[] backgrounds = new GameObject[2];
        private float background_size;
        /// <summary>
        /// Set by a correct slash; launchFruits checks it before each wave to draw a new target.
        /// </summary>
        private bool correctAnswer;
        /** Current answer */
        private int answer;
        /** Burst gap for firsts of enemies*/
        private float burstGap = .2f;
        /// <summary>
        /// Number of fruits created since the last one that carried the answer; createFruit forces
        /// the answer once it reaches max_wrongs.
        /// </summary>
        private int wrongs;
        private int _increaseTimes;
        private int max_wrongs = 4;

        protected override void initialization()
        {
            Controller.instance = this;

            _HUD.showBoard(true);
            updateAnswer();
            StartCoroutine(launchFruits());

            // A factor of 1 would leave every setting unchanged, so levelUp is only started for
            // other values.
            if (increaseAmount != 1)
            {
                StartCoroutine(levelUp());
            }

            particleTrans = particle.gameObject.transform;
            background_size = background.GetComponent<SpriteRenderer>().bounds.size.x;
            backgrounds[0] = background;

            // A second copy, parented to the camera, starts one background width to the right, so
            // the two tiles cover the scroll between them.
            backgrounds[1] = Instantiate(background, Camera.main.transform);
            backgrounds[1].transform.position += new Vector3(background_size, 0, 0);
        }

        // Update is called once per frame
        protected override void update()
        {
            slashing = Input.GetMouseButton(0);
            moveParticle();
            parallax();
        }

        private void moveParticle()
        {
            Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            mousePos.z = 1;
            particleTrans.position = mousePos;
            particleTrans.gameObject.SetActive(slashing);
        }

        private void parallax()
        {
            for (int i = 0; i < backgrounds.Length; i++)
            {
                Vector3 position = backgrounds[i].transform.position;
                 // Both tiles drift left by half a world unit per second.
                 position.x -= Time.deltaTime / 2;
                // Once a tile is a full width left of the origin, it jumps to sit one width to the
                // right of the other tile, less this frame's step.
                if (position.x <= -background_size)
                {
                    position.x = backgrounds[(i + 1) % backgrounds.Length].transform.position.x + background_size - Time.deltaTime / 2;
                }
                backgrounds[i].transform.position = position;
            }
        }

        private void updateAnswer()
        {
            // The int overload of Random.Range excludes the upper bound, so the target is 0 to 9.
            answer = Random.Range(0, 10);
            _HUD.setBoard(answer + System.String.Empty);
            correctAnswer = false;
        }

        IEnumerator launchFruits()
        {
            yield return new WaitForSeconds(Random.Range(minTime, maxTime));
            if (!gameFinished)
            {
                if (correctAnswer)
                {
                    updateAnswer();
                }
                // The +1 makes maxBurst reachable because the int overload excludes the max; for
                // example, 2 and 4 give 2, 3 or 4 fruits.
                int amount = Random.Range(minBurst, maxBurst + 1);
                // 0 or 1 with equal chance: either one staggered stream from a single start, or
                // fruits launched together from several starts.
                switch (Random.Range(0, 2))
                {
                    case 0:
                        burst(amount);
                        break;
                    case 1:
                        multiple(amount);
                        break;
                }

                StartCoroutine(launchFruits());
            }
        }

        private void burst(int amount)
        {
            Position pos = starts[Random.Range(0, starts.Length)];
            Vector2 position = pos.position;
            Vector2 dir = pos.getRandom();
            for (int i = 0; i < amount; i++)
            {
                // All fruits share one start and one aim and are spaced by burstGap: amount 3
                // gives delays of 0, 0.2 and 0.4 seconds.
                StartCoroutine(createFruit(i * burstGap, position, dir));
            }
        }
       
        private void multiple(int amount)
        {
            // Each fruit takes the start at entry i of this index array, and all are launched with
            // no delay.
            int[] indices = EvraTro.Utils.ShuffledIndexArray(starts.Length);

            for (int i = 0; i < amount; i++)
            {
                Vector2 position = starts[indices[i]].position;
                Vector2 dir = starts[indices[i]].getRandom();
                StartCoroutine(createFruit(0, position, dir));
            }
        }

        private IEnumerator createFruit(float t, Vector2 start, Vector2 dir)
        {
            yield return new WaitForSeconds(t);
            // Only the direction to the aim point counts, and speed comes from vel. For example,
            // start (0,-5) and aim (3,-1) give (3,4), which normalizes to (0.6,0.8); with vel 10
            // the impulse is (6,8).
            Vector2 force = dir - start;
            force.Normalize();

            GameObject fruit = Instantiate(this.fruit, transform);
            fruit.transform.position = start;
            fruit.GetComponent<Fruit>().father = this;

            float vel = Random.Range(minVel, maxVel);

            fruit.GetComponent<Rigidbody2D>().AddForce(force * vel, ForceMode2D.Impulse);

            int newAns = -1;
            // Draws a digit. After max_wrongs (4) fruits in a row without the answer, the loop
            // repeats until it draws the answer. Drawing the answer sets wrongs to -1, which the
            // increment below brings back to 0.
            do
            {
                newAns = Random.Range(0, 10);

                if (newAns == answer)
                {
                    wrongs = -1;
                }
            } while (wrongs >= max_wrongs);

            wrongs++;
            fruit.GetComponent<Fruit>().value = newAns;
        }

        IEnumerator levelUp()
        {
            yield return new WaitForSeconds(increaseTime);
            // Each step divides the wait range and multiplies the speed ranges; for example, a
            // factor of 1.25 turns a 1 to 2 second wait into 0.8 to 1.6 seconds.
            minTime /= increaseAmount;
            maxTime /= increaseAmount;
            minVel *= increaseAmount;
            maxVel *= increaseAmount;
            minGrav *= increaseAmount;
            maxGrav *= increaseAmount;

            // The check comes before the increment, so with increaseTimes 3 the step runs four
            // times if the game keeps going.
            if (_increaseTimes < increaseTimes && !gameFinished)
            {
                StartCoroutine(levelUp());
            }

            _increaseTimes++;
        }

        public void slashFruit(int value, Vector3 pos)
        {
            ManagerSound.PlayEffect(slashSound);
            if (value == answer)
            {
                addScore(pointsGood);
                Store.instance.wallet.ScorePoints(pos, pointsGood, 0);
                ManagerSound.PlayEffect(goodSound);
                // The target stays the same until launchFruits replaces it before its next wave.
                correctAnswer = true;
            }
            else
            {
                addScore(-pointsBad);
                ManagerSound.PlayEffect(wrongSound);
            }
        }
    }
}
