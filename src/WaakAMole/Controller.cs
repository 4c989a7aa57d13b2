/*
 * Runs a whack-a-mole round. It collects its Spot children and passes settings to Pos and
 * Slingshot through their fields, then spawns targets in a coroutine that restarts itself. counter
 * holds how many spots may still show a target: Spawn lowers it for each shown target, and
 * Pos.Hide raises it. Phases in fases change the spot timing as gameTime passes.
 */
using UnityEngine;
using System.Collections;
using Menu;
using TMPro;
using EvraTro;

namespace WaakAMole
{
    public class Controller : Game
    {
        public int goodPoints;
        private Spot[] spots;
        public int counter;

        public Fases[] fases;
        [System.Serializable]
        public class Fases
        {
            public float time;
            public float spotDuration;
            public float spotRespawn;
        }

        //Sleed stuff
        [Header("Sleed")]
        public Slingshot slingshot;
        [Tooltip("Bullet scale transition curve")]
        public AnimationCurve scaleCurve;
        [Tooltip("Bullet pos transition curve")]
        public AnimationCurve positionCurve;
        [Tooltip("Bullet end pos (sled child)")]
        public Transform topPosition;
        [Tooltip("Bullet start pos (sled child)")]
        public Transform startPosition;
        public GameObject bullet;
        public Camera mainCamera;
        public Animator slingAnimator;
        public float shotDuration;
        public float shotCooldown;
        public ParticleSystem fruitSplash;
        public AudioClip smashSound;
        private float spotDuration;
        private float spotRespawn;

        protected override void initialization()
        {
            Pos.controller = this;
            Pos.smashSound = smashSound;

            spots = new Spot[transform.childCount];
            for (int i = 0; i < transform.childCount; i++)
            {
                spots[i] = transform.GetChild(i).GetComponent<Spot>();
            }
            // counter starts at the spot count, so every spot can take a target.
            counter = transform.childCount;

            // Spot timing starts from the first phase; update switches to later ones.
            spotDuration = fases[0].spotDuration;
            spotRespawn = fases[0].spotRespawn;

            // Bullets read these curves and points from Slingshot's static fields, so they are set
            // here before any shot.
            Slingshot.scaleCurve = scaleCurve;
            Slingshot.positionCurve = positionCurve;
            Slingshot.topPosition = topPosition;
            Slingshot.startPosition = startPosition;
            slingshot.bullet = bullet;
            slingshot.mainCamera = mainCamera;
            slingshot.animator = slingAnimator;
            Slingshot.shotDuration = shotDuration;
            slingshot.shotCooldown = shotCooldown;

            StartCoroutine(Spawn());
        }

        protected override void update()
        {
            // At the last phase there is no next time to compare against, and returning here also
            // keeps the index below in range.
            if (currentLevel + 1 == fases.Length)
            {
                return;
            }

            // A phase begins once gameTime is below its time: with times 60, 40, 20 and a gameTime
            // of 39, currentLevel goes from 0 to 1. At most one phase is taken per frame.
            if (gameTime < fases[currentLevel + 1].time)
            {
                currentLevel++;
                UnityEngine.Analytics.AnalyticsEvent.LevelUp(Menu.Controller.lastGame);
                spotDuration = fases[currentLevel].spotDuration;
                spotRespawn = fases[currentLevel].spotRespawn;
            }
        }

        /// <summary>
        /// Waits in real time, then blocks while counter is 0. Each shown target lowers counter;
        /// Pos.Hide raises it again. A pick of a spot that is already showing waits a frame.
        /// </summary>
        IEnumerator Spawn()
        {
            yield return new WaitForSecondsRealtime(spotRespawn);
            yield return new WaitWhile(() => counter == 0);
            if (!gameFinished)
            {
                // Picks a random spot each frame until one accepts a target.
                while (!spots[Random.Range(0, spots.Length)].Show(spotDuration))
                {
                    yield return null;
                }
                counter--;
                StartCoroutine(Spawn());
            }
        }

        public void AddPoints(Vector3 pos)
        {
            fruitSplash.transform.position = pos;
            // Emits a burst of 7 splash particles at the hit point; the wallet then shows the
            // score and it is added to the game.
            fruitSplash.Emit(7);
            Store.instance.wallet.ScorePoints(pos, goodPoints, 0);
            addScore(goodPoints);
        }
    }
}
