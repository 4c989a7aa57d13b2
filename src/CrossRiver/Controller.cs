/*
 * Runs a river-crossing arithmetic quiz on three rows of three trunks, where each row holds the
 * answer choices for one question on the board. NextLevel builds a question from currentLevel and
 * writes the result, plus two distinct distractors, onto the row given by step. clickTrunk then
 * checks the chosen column. After three correct answers in a row, the stored trunk positions drive
 * Success, which jumps Benjamin across them to the finish; a wrong answer starts Fail instead.
 * Both coroutines end in restart, which sends step back to the first row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace CrossRiver
{
    public class Controller : Game
    {
        [Header("Configuration CrossRiver")]
        public int scorePoints;
        public float finishDuration;
        public float sinkTime;
        public float jumpDuration, jumpWaitTime;

        /// <summary>
        /// Index of the row currently in play, 0 to 2, used for both trunks and answersText. It
        /// reaches 3 only for a moment inside clickTrunk, just before Success starts.
        /// </summary>
        private int step;
        public TextMesh[] firstRow, secondRow, thirdRow;
        public Text board;

        /// <summary>
        /// Values shown on the active row, indexed by the same column number that clickTrunk
        /// receives.
        /// </summary>
        private int[] answers = new int[3];
        private int correctAnswer;

        public Animator peter, lily;

        public Transform benjamin;
        private Animator benjaminAnimator;
        private Vector3 benjaminStartPosition, benjaminStartScale;

        public Transform finishPosition;
        public float finishScale;
        private TextMesh[][] answersText = new TextMesh[3][];

        // 3x3 Trunks
        private Trunk[][] trunks = new Trunk[3][];

        public ParticleSystem waterPS;

        public AudioClip chofSound, jumpWaterSound;
        /// <summary>
        /// Every numerator here divides exactly by every denominator, so the integer division at
        /// the top tier never truncates. For example, 24 ÷ 6 gives 4 and 18 ÷ 3 gives 6.
        /// </summary>
        private int[] divNum = new int[] { 6, 12, 18, 24 };
        private int[] divDen = new int[] { 2, 3, 6 };
        /// <summary>
        /// Slots 0 to 2 are filled by clickTrunk with the chosen trunk of each row, and slot 3
        /// holds the finish point. Success jumps through them in index order.
        /// </summary>
        private Vector3[] correctPositions = new Vector3[4];

        protected override void initialization()
        {
            // Static link so every Trunk can reach this controller.
            Trunk.controller = this;
            answersText[0] = firstRow;
            answersText[1] = secondRow;
            answersText[2] = thirdRow;
            for (int i = 0; i < 3; i++)
            {
                trunks[i] = new Trunk[3];
                for (int j = 0; j < 3; j++)
                {
                    // Each trunk is found as a parent of its answer text, so every row array needs
                    // at least three entries.
                    trunks[i][j] = answersText[i][j].GetComponentInParent<Trunk>();
                }
            }
            benjaminStartPosition = benjamin.position;
            benjaminStartScale = benjamin.localScale;

            // Set once here; clickTrunk only writes slots below 3, so the finish slot is never
            // overwritten.
            correctPositions[3] = finishPosition.position;
            benjaminAnimator = benjamin.GetComponent<Animator>();
            NextLevel();
        }

        private void restart()
        {
            step = 0;
            // NextLevel disables every trunk and re-enables the step row, so this call and the one
            // inside NextLevel both leave only row 0 active.
            enableStepTrunks();
            NextLevel();

            // Benjamin back to basic state
            benjamin.position = benjaminStartPosition;
            benjamin.localScale = benjaminStartScale;

        }

        private void NextLevel()
        {
            // Leaves only the trunks of row step set active.
            disableTrunks();
            enableStepTrunks();

            // First level: addition < 10
            // Second level: addition < 20
            // Third level: substraction < 20
            // Fourth level: products < 36
            // Fifth level: rational division

            int operator1, operator2, result;
            string operation;
            // Each correct answer adds one to currentLevel and each wrong answer removes one, so
            // the tier changes every five net correct answers.
            if (currentLevel < 5)
            {
                // First exercises: addition < 10
                result = UnityEngine.Random.Range(1, 10);
                // The result is drawn first and then split in two: with result 7, operator2 falls
                // in 1..6 and operator1 is the remainder.
                operator2 = UnityEngine.Random.Range(1, result);
                operator1 = result - operator2;
                operation = " + ";

            }
            else if (currentLevel < 10)
            {
                // Second exercises: addition < 20
                result = UnityEngine.Random.Range(1, 20);
                operator2 = UnityEngine.Random.Range(1, result);
                operator1 = result - operator2;
                operation = " + ";

            }
            else if (currentLevel < 15)
            {
                // Substractions < 20
                operator2 = UnityEngine.Random.Range(1, 11);
                operator1 = UnityEngine.Random.Range(1, 11);
                // The swap keeps the larger number first, so the difference is never negative:
                // drawing 3 and 8 gives "8 - 3" = 5, and results range over 0..9.
                if (operator2 < operator1)
                {
                    int swap = operator2;
                    operator2 = operator1;
                    operator1 = swap;
                }
                result = operator2 - operator1;
                operation = " - ";
            }
            else if (currentLevel < 20)
            {
                // Products < 36
                operator2 = UnityEngine.Random.Range(0, 6);
                operator1 = UnityEngine.Random.Range(0, 6);
                // Both factors fall in 0..5, so the product ranges over 0..25.
                result = operator2 * operator1;
                operation = " x ";

            }
            else
            {
                // Rational division < 4
                operator2 = divNum[UnityEngine.Random.Range(0, divNum.Length)];
                operator1 = divDen[UnityEngine.Random.Range(0, divDen.Length)];
                result = operator2 / operator1;
                operation = " ÷ ";

            }

            // operator2 is always written first, which is why the subtraction and division
            // branches put the larger value there.
            board.text = operator2 + operation + operator1;


            // Assign the first random answer as the correct one
            int aux = UnityEngine.Random.Range(0, 3);
            answers[aux] = result;
            correctAnswer = result;
            aux += 1;
            aux %= 3;

            // Assign the second random answer to avoid repetition
            do
            {
                answers[aux] = UnityEngine.Random.Range(0, 20);
            } while (answers[aux] == correctAnswer);

            int aux2 = aux;
            aux += 1;
            aux %= 3;

            // Assign the third random answer to avoid repetition
            do
            {
                answers[aux] = UnityEngine.Random.Range(0, 20);
            } while (answers[aux] == correctAnswer || answers[aux] == answers[aux2]);

            for (int i = 0; i < answers.Length; i++)
            {
                // Only the row at step receives the new values; the other rows keep their old
                // text.
                answersText[step][i].text = answers[i] + string.Empty;
            }


        }

        public void clickTrunk(int i)
        {

            // Values are compared rather than indices. The distractors never equal correctAnswer,
            // so only the correct column passes.
            if (answers[i] == correctAnswer)
            {
                ManagerSound.PlayEffect(goodSound);

                // The trunk position is stored before step advances, so Success later jumps over
                // exactly the trunks that were chosen.
                correctPositions[step] = trunks[step][i].transform.position;
                Store.instance.wallet.StarsExplosion(20, correctPositions[step]);
                currentLevel++;
                AnalyticsEvent.LevelUp(Menu.Controller.lastGame);

                step++;
                if (step == 3)
                {
                    StartCoroutine(Success());
                }
                else
                {
                    // NextLevel now fills and activates the next row, because step has already
                    // been incremented.
                    NextLevel();
                }
            }
            else
            {
                StartCoroutine(Fail(i));
                ManagerSound.PlayEffect(wrongSound);

                // currentLevel can drop below zero, which keeps it in the addition tier.
                currentLevel--;
                AnalyticsEvent.LevelFail(Menu.Controller.lastGame);

            }
        }

        private void disableTrunks()
        {
            foreach (Trunk[] arrayTrunk in trunks)
            {
                foreach (Trunk trunk in arrayTrunk)
                {
                    trunk.setActive(false);
                }
            }
        }

        private void enableStepTrunks()
        {
            foreach (Trunk trunk in trunks[step])
            {
                trunk.setActive(true);
            }
        }

        private IEnumerator Success()
        {
            peter.Play("Ok");
            lily.Play("Ok");
            disableTrunks();

            // Four jumps are made: one onto each of the three chosen trunks and a final one to the
            // finish point.
            for (int i = 0; i < 4; i++)
            {
                benjaminAnimator.Play("Benjamin Salto 1");
                ManagerSound.PlayEffect(jumpWaterSound);

                float time = 0;
                Vector3 stepPosition = benjamin.position;
                Vector3 targetScale = new Vector3(finishScale, finishScale, finishScale);
                while (time < jumpDuration)
                {
                    // Translocation of the object
                    benjamin.position = Vector3.Lerp(stepPosition, correctPositions[i], time / jumpDuration);
                    // The scale follows vertical progress from start to finish: t = 1 - (finishY -
                    // y) / (finishY - startY). At the start height t is 0 (start scale) and at the
                    // finish height it is 1 (finishScale), and Lerp clamps anything outside that
                    // range.
                    benjamin.localScale = Vector3.Lerp(benjaminStartScale, targetScale, 1 - (finishPosition.position.y - benjamin.transform.position.y) / (finishPosition.position.y - benjaminStartPosition.y));
                    time += Time.deltaTime;
                    yield return null;
                }
                // Each jump starts from wherever Benjamin stopped, read again into stepPosition at
                // the top of the loop.
                yield return new WaitForSeconds(jumpWaitTime);
            }
            addScore(scorePoints);
            Store.instance.wallet.ScorePoints(scorePoints, 0);
            ManagerSound.PlayEffect(levelUpSound);

            yield return new WaitForSeconds(finishDuration);

            // restart also puts Benjamin back at his starting position and scale.
            restart();
        }

        private IEnumerator Fail(int i)
        {
            peter.Play("Wrong");
            lily.Play("Wrong");

            ManagerSound.PlayEffect(chofSound);
            disableTrunks();

            // The clicked trunk sinks first, and the splash effect is placed at its position after
            // a short delay.
            trunks[step][i].Sink(sinkTime);
            yield return new WaitForSeconds(0.2f);

            waterPS.transform.position = trunks[step][i].transform.position;
            waterPS.Emit(42);

            yield return new WaitForSeconds(finishDuration);

            restart();
        }

    }
}
