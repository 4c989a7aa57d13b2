/*
 * Runs a memory game of food orders. Next hides everything, picks startingOrders characters and a
 * food for each, and briefly shows each food above its character; active then opens the food bar
 * once those reveals have faded. The player drags a food button onto a character: update moves the
 * drag image, and on release EndAnswer passes the food and the hovered character (set by
 * MemoryAnswer) to answer. A wrong pairing restarts the round, while serving every order scores,
 * raises the level and may add an order.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using EvraTro;

namespace Memory
{
    public class Controller : Game
    {
        // Core fields
        public int startingOrders;
        /// <summary>
        /// One more order is added every this many levels.
        /// </summary>
        public int lvlUpCorrectOrders;
        public int scoreCorrectOrders;
        public Image[] canvasImages;
        public SpriteRenderer[] sceneImages;
        public SpriteRenderer[] cloudImages;
        public Button[] buttons;

        /// <summary>
        /// The character under the pointer, or -1 when there is none; written by MemoryAnswer.
        /// </summary>
        [HideInInspector]
        public int characterN = -1;
        public SpriteRenderer dragImage;
        [Tooltip("Characters animators")]
        public Animator[] animCharacters;

        /// <summary>
        /// Per order: the food index (set to -1 once served), the character index and the position
        /// index, where the last two are the same scene slot.
        /// </summary>
        private int[] answers;
        private int[] answerCharacters;
        private int[] answersPositions;

        public float fadeTime = 0.7f;
        public float showTime = 2f;
        public float delayTime = 0.2f;

        IEnumerator ShopRoutine;

        Vector2 BarShownPos;
        Vector2 BarHiddenPos;
        public RectTransform bar;

        bool ready = false;
        int correct;
        bool isDragging = false;
        int answerN = -1;

        protected override void initialization()
        {
            // An iPhone X screen width gets its own camera size, which OnDestroy resets to 5.
            if (Screen.width == Ratios.iOS.iPhoneX.width)
            {
                Camera.main.orthographicSize = 4.17f;
            }


            foreach (SpriteRenderer rend in cloudImages)
            {
                rend.color = new Color(1, 1, 1, 0);
            }

            // The hidden position is one bar height below the shown position.
            BarShownPos = bar.position;
            BarHiddenPos = BarShownPos;
            BarHiddenPos.y -= bar.rect.height;
            bar.position = BarHiddenPos;

            StartCoroutine(Next(0));
        }
        
        IEnumerator Next(float delay)
        {
            MoveBar(false);
            // StartCoroutine runs this up to its first yield at once, so input is turned off as
            // soon as a round ends.
            ready = false;
            for (int i = 0; i < sceneImages.Length; i++)
            {
                StartCoroutine(hide(sceneImages[i]));
                StartCoroutine(hide(cloudImages[i]));
            }

            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].interactable = false;
                canvasImages[i].color = new Color(1, 1, 1, 0.5f);
            }

            // Waits for the hide coroutines started above, each taking showTime then fadeTime,
            // plus the extra delay.
            yield return new WaitForSeconds(delay + fadeTime + showTime);

            // Shuffled indexes give distinct characters for the orders, so startingOrders must not
            // exceed sceneImages.Length; food indexes may repeat.
            int[] indexs = Utils.ShuffledIndexArray(sceneImages.Length);
            answers = new int[startingOrders];
            answerCharacters = new int[startingOrders];
            answersPositions = new int[startingOrders];
            correct = 0;
            for (int i = 0; i < startingOrders; i++)
            {
                int answer = Random.Range(0, canvasImages.Length);
                sceneImages[indexs[i]].sprite = canvasImages[answer].sprite;
                answers[i] = answer;
                answerCharacters[i] = indexs[i];
                answersPositions[i] = indexs[i];
                // Reveals are staggered by delayTime; each food fades out again after showTime,
                // while its cloud stays visible.
                StartCoroutine(show(delayTime * i, sceneImages[indexs[i]], true));
                StartCoroutine(show(delayTime * i, cloudImages[indexs[i]], false));
            }

            StartCoroutine(active(startingOrders));

            Utils.printArray(answers);
        }

        IEnumerator show(float delay, SpriteRenderer rend, bool hideAfter)
        {
            yield return new WaitForSecondsRealtime(delay);
            float time = 0;
            while (time < fadeTime)
            {
                time += Time.deltaTime;

                rend.color = new Color(1, 1, 1, time / fadeTime);

                yield return null;
            }

            rend.color = new Color(1, 1, 1, 1);
            if (hideAfter)
                StartCoroutine(hide(rend));

        }

        IEnumerator hide(SpriteRenderer rend)
        {
            yield return new WaitForSecondsRealtime(showTime);
            float time = 0;
            while (time < fadeTime)
            {
                float newAlpha = Mathf.Min(rend.color.a, 1 - (time / fadeTime));

                rend.color = new Color(1, 1, 1, newAlpha);

                time += Time.deltaTime;
                yield return null;
            }

            rend.color = new Color(1, 1, 1, 0);
        }

        IEnumerator active(int orders)
        {
            // The last reveal starts at (orders - 1) * delayTime and lasts fadeTime + showTime +
            // fadeTime, so this waits one delayTime longer; e.g. 3 orders with 0.2, 2 and 0.7 wait
            // 4.0 s against 3.8 s.
            yield return new WaitForSecondsRealtime(orders * delayTime + showTime + fadeTime * 2);
            MoveBar(true);

            ready = true;
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].interactable = true;
                canvasImages[i].color = new Color(1, 1, 1, 1);
            }
        }

        public void answer(int foodIndex, int characterIndex)
        {
            if (!ready)
                return;

            bool wasCorrect = false;

            // Looks for an unserved order with exactly this food and character; the first match is
            // taken.
            for (int i = 0; i < answers.Length && !wasCorrect; i++)
            {
                if (answers[i] == foodIndex && answerCharacters[i] == characterIndex)
                {
                    correct++;
                    // Shows the served food again above its character.
                    sceneImages[answersPositions[i]].color = Color.white;
                    answers[i] = -1;

                    wasCorrect = true;

                    if (correct == startingOrders)
                    {
                        addScore(scoreCorrectOrders);

                        ManagerSound.PlayEffect(levelUpSound);
                        Store.instance.wallet.ScorePoints(scoreCorrectOrders, 0f);

                        Animate(true);

                        currentLevel++;
                        AnalyticsEvent.LevelUp(Menu.Controller.lastGame);

                        // E.g. with lvlUpCorrectOrders 3 the order count grows at levels 3, 6 and
                        // 9, up to one order per character.
                        if (currentLevel % lvlUpCorrectOrders == 0)
                        {
                            startingOrders = Mathf.Min(sceneImages.Length, startingOrders + 1);
                        }

                        StartCoroutine(Next(1f));
                    }
                }
            }

            // Any unmatched drop ends the round without a level change and starts a new set of
            // orders.
            if (!wasCorrect)
            {
                ManagerSound.PlayEffect(wrongSound);

                Animate(false);
                StartCoroutine(Next(1f));
            }
        }

        void Animate(bool good)
        {
            for (int i = 0; i < animCharacters.Length; i++)
            {
                animCharacters[i].SetTrigger(good ? "Good" : "Wrong");
            }
        }

        protected override void update()
        {
            if (isDragging)
            {
                Vector2 worldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                dragImage.transform.position = worldPosition;
            }

            // Every mouse release goes through EndAnswer, which submits only during a drag over a
            // character.
            if (Input.GetMouseButtonUp(0))
            {
                EndAnswer();
            }
        }

        public void StartAnswer(int i)
        {
            // A disabled button cannot start a drag.
            if (!buttons[i].interactable)
            {
                return;
            }

            isDragging = true;
            dragImage.enabled = true;
            dragImage.sprite = canvasImages[i].sprite;
            answerN = i;
        }

        public void EndAnswer()
        {
            // The first button stands for all buttons, since Next and active toggle them together.
            if (!buttons[0].interactable)
            {
                return;
            }

            if (isDragging && characterN >= 0)
            {
                answer(answerN, characterN);
            }
            isDragging = false;
            dragImage.enabled = false;
        }

        void MoveBar(bool open)
        {
            // Stops a running slide first; the new slide starts from the bar's current position,
            // so a reversal midway continues from there.
            if (ShopRoutine != null)
                StopCoroutine(ShopRoutine);
            StartCoroutine(ShopRoutine = moveBar(open ? BarShownPos : BarHiddenPos));
        }

        IEnumerator moveBar(Vector2 end)
        {
            // Each slide takes a fixed 0.1 s.
            float animTime = 0.1f;

            float time = 0;
            Vector2 start = bar.position;

            while (time < animTime)
            {
                float r = (time / animTime);

                bar.position = Vector2.Lerp(start, end, r);

                time += Time.deltaTime;
                yield return null;
            }

            bar.position = end;
            ShopRoutine = null;
        }

        void OnDestroy()
        {
            Camera.main.orthographicSize = 5f;
        }
    }
}
