using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Menu
{
    /// <summary>
    /// The bar over every scene: the player's money, the running game's time left, the board with
    /// the operation or number, and the way out of a game.
    /// </summary>
    public class HUD : MonoBehaviour
    {
        public static HUD instance;

        // Set by Main
        public static string[] scenes;
        public static string sceneToGo;

        public Text money;
        public Transform moneyIcon;
        public Text time;
        public GameObject board;
        public Text boardText;

        [HideInInspector]
        public bool timeless = false;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            setScore(ManagerMoney.getMoney());
        }

        void Update()
        {
            // Only a running game with an end time shows its time left.
            bool showTime = !timeless && Game.instance != null;
            time.gameObject.SetActive(showTime);
            if (showTime)
            {
                time.text = Mathf.CeilToInt(Game.instance.gameTime).ToString();
            }
        }

        public void setScore(int score)
        {
            money.text = score.ToString();
        }

        /// <summary>
        /// Runs the shown money from one value to the other along Main.ScoreAnimationCurve, turning
        /// the money icon Main.ScoreAnimationRotations times.
        /// </summary>
        public IEnumerator scoreAnimation(int from, int to)
        {
            float timer = 0;
            while (timer < Main.ScoreAnimationDuration)
            {
                float r = Main.ScoreAnimationCurve.Evaluate(timer / Main.ScoreAnimationDuration);
                money.text = ((int)Mathf.Lerp(from, to, r)).ToString();
                moneyIcon.localRotation = Quaternion.Euler(0, r * 360 * Main.ScoreAnimationRotations, 0);
                timer += Time.deltaTime;
                yield return null;
            }
            money.text = to.ToString();
            moneyIcon.localRotation = Quaternion.identity;
        }

        public void showBoard(bool show)
        {
            board.SetActive(show);
        }

        public void setBoard(string text)
        {
            boardText.text = text;
        }

        public void showTimelessGame()
        {
            timeless = true;
        }

        /// <summary>
        /// The exit button's way out: to sceneToGo from the scenes listed in scenes, otherwise to
        /// the menu.
        /// </summary>
        public void exitGame()
        {
            string current = ManagerScenes.currentScene();
            Transitions.instance.Papers(System.Array.IndexOf(scenes, current) >= 0 ? sceneToGo : "Menu");
        }
    }
}
