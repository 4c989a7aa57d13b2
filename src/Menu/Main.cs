/*
 * Sets up shared game settings once per run: in Awake, the first instance copies its inspector
 * values into static fields of the menu, game, sound and animation classes, loads saved user data
 * and seeds money, sound and analytics from it. Later copies destroy themselves before touching
 * any static state, and the first instance is kept across scene loads. Order matters inside Awake:
 * user data must be loaded before the money and background volume that are read from it.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;

namespace Menu
{
    public class Main : MonoBehaviour
    {
        /// <summary>
        /// Unity does not serialize static fields, so GameName, Languages, InitialMoney and
        /// MaximumMoney take their values from these initializers, not from the Inspector.
        /// </summary>
        [Header("Game")]
        public static string GameName = "PeterRabbit";
        [Header("Languages")]
        public static string[] Languages = { "br", "es", "en", "it", "de", "fr", "ru", "pt", "la" };


        [Header("Config")]
        public bool AnalyticsEnabled;
        public bool AdvertismentEnabled;
        public bool StoreEnabled;
        public bool allUnlocked = false;

        [Header("Materials")]
        public Material shineMaterial;

        [Header("Money")]
        public static int InitialMoney = 3000;
        public static int MaximumMoney = 99999;

        [Header("FinishScreen")]
        public float finishScreenDuration = 5;

        [Header("Curves")]
        public int scoreAnimationRotations = 5;
        public float scoreAnimationDuration = 0.8f;
        /// <summary>
        /// Static copies of the inspector curve settings, filled in Awake so other classes can read
        /// them without a reference to this object.
        /// </summary>
        public static int ScoreAnimationRotations;
        public static float ScoreAnimationDuration;
        public AnimationCurve scoreAnimationCurve;
        public static AnimationCurve ScoreAnimationCurve;

        [Header("Master Volumes")]
        [Range(0, 1)] public float backgroundMusic;
        [Range(0, 1)] public float narrations;
        [Range(0, 1)] public float effects;

        //**********all common audios
        [Header("Audios")]
        public AudioClip goodAnswer;
        public AudioClip wrongAnswer;
        public AudioClip levelUp;
        public AudioClip gem;
        public AudioClip crowd;
        public AudioClip[] endGameNarrations;
        public AudioClip[] newScoreGameNarrations;
        public AudioClip[] congratsNarrations;
        public AudioClip coins;

        public static Main instance = null;

        [Space]
        public User UserInfo;

        public GameObject SoundSource;


        [Header("TreeHouse return scenes")]
        public string sceneToGo = "TreeHouse";
        public string[] scenes = new string[3] { "Youtube", "16_SnakesAndLaders", "18_BakingCake" };
        public string[] allGameScenes = new string[15] { "1_Runner", "2_CatchFalling", "3_FindPairs", "4_Farm", "5_Sled", "6_Operations", "7_Hidden", "8_Maze", "9_CrossRiver", "10_Pixelate", "11_Crosswords", "12_MatchRotation", "13_Memory", "14_NinjaFruit", "15_WaakAMole" };


        void Awake()
        {
            if (instance == null)
                instance = this;
            else
            {
                // Returning here stops a duplicate from overwriting the statics already set by the
                // first instance.
                Destroy(gameObject);
                return;
            }

            // SET SHADERS
            MenuButtonScript.shine = shineMaterial;

            //* SET THE EXIT SCENES
            HUD.scenes = this.scenes;
            HUD.sceneToGo = this.sceneToGo;

            //* SET THE GOOD, WRONG AND NARRATIONS
            Game.goodSound = goodAnswer;
            Game.wrongSound = wrongAnswer;
            Game.levelUpSound = levelUp;
            Game.crowdSound = crowd;
            Game.gemSound = gem;
            CoinAnimation.coinsSound = coins;
            // Game receives clip names, not the clips; each array entry must be assigned, or
            // reading name throws.
            string[] tmpEndGame = new string[endGameNarrations.Length];
            for (int q = 0; q < endGameNarrations.Length; q++)
                tmpEndGame[q] = endGameNarrations[q].name;
            Game.endGameNarrations = tmpEndGame;

            string[] tmpNewScore = new string[newScoreGameNarrations.Length];
            for (int q = 0; q < newScoreGameNarrations.Length; q++)
                tmpNewScore[q] = newScoreGameNarrations[q].name;
            Game.newScoreGameNarrations = tmpNewScore;

            string[] tmpCongrat = new string[congratsNarrations.Length];
            for (int q = 0; q < congratsNarrations.Length; q++)
                tmpCongrat[q] = congratsNarrations[q].name;
            Game.congratsGameNarrations = tmpCongrat;

            ScoreAnimationCurve = scoreAnimationCurve;
            ScoreAnimationDuration = scoreAnimationDuration;
            ScoreAnimationRotations = scoreAnimationRotations;

            FinishScreen.showTime = finishScreenDuration;
            //* LOAD USER DATA
            UserInfo = ManagerUser.dataLoad();

            // Turning advertising off in config forces the loaded user's flag off, and ManagerAds
            // checks that flag before showing anything.
            if (!AdvertismentEnabled)
                UserInfo.Advertisment = false;

            // SET AN INITIAL MONEY AMOUNT
            ManagerMoney.Money = UserInfo.Money;
            // Money is copied as loaded and not clamped here; the maximum only applies from the
            // next ManagerMoney.add.
            ManagerMoney.MaximumMoney = MaximumMoney;

            //* INIT SOUND MANAGER
            ManagerSound.Init(instance.SoundSource);
            ManagerSound.SetGlobalVolume(1);
            // A muted user gets background music at 0; effects and narration stay at full volume.
            ManagerSound.SetBackgroundVolume(UserInfo.Muted ? 0 : 1.0f);
            ManagerSound.SetEffectVolume(1.0f);
            ManagerSound.SetNarrationVolume(1.0f);

            //* SET THE SIZES OF EVERYTHING
            Ratios.Initialize();

            // Analytics
            AnalyticsEvent.debugMode = !AnalyticsEnabled;
            // Analytics debug mode is on exactly when analytics is disabled in config.
            AnalyticsEvent.GameStart();
            // Kept across scene loads, so the duplicate check above matters when a later scene
            // contains its own Main.
            DontDestroyOnLoad(gameObject);
        }
    }
}
