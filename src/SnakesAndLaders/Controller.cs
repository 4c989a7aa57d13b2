/*
 * Runs a snakes-and-ladders board for maxPlayers pieces: the first ones are humans and the rest
 * are IA. initialization links the board's Field children into a chain in child order, then waits
 * for SetPlayers, which spawns the pieces and starts the first turn with EndTurn. Each turn runs
 * several coroutines side by side: the current-player icon and dice animations, a panel fade, and,
 * after endTurnAnimDuration, an automatic roll for IA players. Humans roll through Dice once
 * disabledDice is cleared. RollDiceStart draws the result before the animation, and
 * RollDiceEndRoutine passes it to the current player's Move. The fields current, movements and
 * disabledDice carry the turn state between these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Menu;
namespace SnakesAndLaders
{
    public class Controller : Game
    {
        [Header("Players")]
        public int maxPlayers = 4;
        public int humanPlayers = 1;

        [Tooltip("Se require que los hijos del board esten ordenados de arriba abajo correspondiendo al orden del tablero, solo es necesario asignar los saltos entre casillas que se marcaran en el editor: verde salto hacia adelente, rojo atras.")]
        public Transform board;

        /// <summary>
        /// Board fields in play order, linked in both directions during initialization; every piece
        /// starts on the first one.
        /// </summary>
        private Field[] boxes;

        public GameObject[] fichas;

        [Header("Audios")]
        public AudioClip[] StartTurnAudios;
        public AudioClip[] WinnerAudios;
        public AudioClip[] NumbersAudios;
        public AudioClip diceSound;
        public AudioClip movementSound;
        AudioSource audioSource;

        [Header("Players movement")]
        public float moveTime = .2f;


        public Player[] players;
        /// <summary>
        /// Index of the player whose turn it is; -1 before the first turn.
        /// </summary>
        public int current;
        /// <summary>
        /// Blocks RollDice. It is set on each roll and cleared only for human players, at the end
        /// of the turn-start animation.
        /// </summary>
        public bool disabledDice;
        public AnimationCurve moveCurve;
        public float maxPositionOffset;

        // CAnvas
        public GameObject playerSelectionPanel;
        public GameObject dicePanel;
        public GameObject winnerPanel;
        [Header("Canvas")]
        public float backgroundTranDuration = .2f;
        private Color panelColor = Color.black;
        public Image diceBackground;
        public Image diceCanvasImage;
        public Image winnerImage;

        //Dice
        [Header("Dice animation")]
        public float diceAnimFinalWait = .3f;
        public Animator diceAnimator;
        public float diceAnimDuration = 3;
        public float diceResultDuration = 1;
        public Material[] diceMaterials;
        public MeshRenderer[] diceFaces;
        public MeshRenderer finalFace;
        public string diceAnimatorTriggerName = "Roll";
        public Transform diceTransform;

        [Header("End turn animation")]
        public float endTurnAnimDuration = 2;
        public float endTurnLogoAnimduration = .6f;
        public float currentPlayerTransitionDuration = .2f;
        public float currentPlayerTransitionWait = 1;
        public float currentPlayerTransitionSize = 1.5f;
        public Transform endTurnDiceFrom, endTurnDiceMid, endTurnDiceTo;

        /// <summary>
        /// Dice result index from 0 to 5, drawn in RollDiceStart and used in RollDiceEndRoutine.
        /// </summary>
        private int movements;
        public ParticleSystem stars;
        public int nStars;
        /// <summary>
        /// Lets ReturnTreeHouse act; it is false for the first 2 seconds of the winner panel.
        /// </summary>
        bool enabledReturn;

        public RectTransform currentPlayer;
        private Image currentPlayerImage;
        public RectTransform currentPlayerTransition;
        private Vector2 startingCurrentPlayerPosition;
        public AnimationCurve currentPlayerTransitionCurve;

        private void Awake()
        {
            Menu.Controller.lastGame = "16_SnakesAndLaders";
        }
        protected override void initialization()
        {
            Menu.HUD.instance.showTimelessGame();//this is for all games that not have an end time only one ability, staggerred game
            currentPlayerImage = currentPlayer.GetComponent<Image>();
            audioSource = GetComponent<AudioSource>();
            if (audioSource == null)
            {
                audioSource = gameObject.AddComponent<AudioSource>();
            }

            startingCurrentPlayerPosition = currentPlayer.localPosition;

            // The panel colour set in the editor is kept as the fade target, and the panel starts
            // transparent so that the first EndTurn fades it in.
            panelColor = diceBackground.color;
            diceBackground.color = ManagerPalette.TransparentBlack;
            // Dice clicks reach this controller through this static field.
            Dice.contr = this;
            Player.movementSound = movementSound;
            boxes = new Field[board.childCount];

            // Each child is linked to the one after it, so child order on the board is the path
            // order; for example, children A, B, C give A.Next = B and C.Previous = B.
            boxes[0] = board.GetChild(0).GetComponent<Field>();
            for (int i = 1; i < board.childCount; i++)
            {
                boxes[i] = board.GetChild(i).GetComponent<Field>();
                boxes[i - 1].Next = boxes[i];
                boxes[i].Previous = boxes[i - 1];
            }

            // -1 lets the first EndTurn step to player 0.
            current = -1;
            disabledDice = true;
            playerSelectionPanel.SetActive(true);
            dicePanel.SetActive(false);
            winnerPanel.SetActive(false);
            initSounds();
        }

        void initSounds()
        {
            for (int i = 0; i < StartTurnAudios.Length; i++)
            {
                // Each clip is replaced in place by what ManagerSound.FindNarration returns for
                // it.
                StartTurnAudios[i] = ManagerSound.FindNarration(StartTurnAudios[i]);
            }

            for (int i = 0; i < WinnerAudios.Length; i++)
            {
                WinnerAudios[i] = ManagerSound.FindNarration(WinnerAudios[i]);
            }

            for (int i = 0; i < NumbersAudios.Length; i++)
            {
                NumbersAudios[i] = ManagerSound.FindNarration(NumbersAudios[i]);
            }
        }

        public void SetPlayers(int n)
        {
            // Counts below 1 are raised to 1 with a log message, so at least one human plays.
            if (n < 1)
            {
                Debug.Log("ERROR: the number of players should be >= 1");
                n = 1;
            }

            humanPlayers = n;

            // maxPlayers pieces are spawned from fichas in order, whatever n is.
            players = new Player[maxPlayers];
            for (int i = 0; i < maxPlayers; i++)
            {
                players[i] = Instantiate(fichas[i]).GetComponent<Player>();
                players[i].contr = this;
                // Players after the first humanPlayers are IA: with n = 2 and maxPlayers = 4,
                // players 0 and 1 are human and players 2 and 3 are IA.
                players[i].IA = humanPlayers < i + 1;

                players[i].SetField(boxes[0]);
                players[i].nameClip = ManagerSound.FindNarration(players[i].nameClip);
            }
            playerSelectionPanel.SetActive(false);
            EndTurn();
        }

        public void RollDice()
        {
            if (disabledDice)
                return;

            // Set at once so that repeated clicks are ignored until the next human turn clears it.
            disabledDice = true;

            RollDiceStart();
        }
        void RollDiceStart()
        {
            ManagerSound.PlayEffect(diceSound);
            // The int overload excludes 6, so the result is an index from 0 to 5. It selects the
            // final face material and the number clip, and it is the value passed to Move.
            movements = Random.Range(0, 6);//random before animation
            // Each face is reset to its own material in order, then the final face shows the drawn
            // result.
            for (int i = 0; i < diceFaces.Length; i++)
            {
                diceFaces[i].material = diceMaterials[i];
            }
            finalFace.material = diceMaterials[movements];
            diceAnimator.SetTrigger(diceAnimatorTriggerName);
            StartCoroutine(RollDiceEndRoutine());
        }
        public void RollDiceEnd()
        {
            // Starts the same end routine that RollDiceStart starts.
            StartCoroutine(RollDiceEndRoutine());
        }

        /// <summary>
        /// Runs in this order: the dice animation plays out, the stars and number clip follow, the
        /// die slides off, and halfway through the final wait the piece moves.
        /// </summary>
        public IEnumerator RollDiceEndRoutine()
        {
            yield return new WaitForSeconds(diceAnimDuration);
            stars.Emit(nStars);

            audioSource.PlayOneShot(NumbersAudios[movements]);
            yield return new WaitForSeconds(diceResultDuration);

            StartCoroutine(EndTurnDiceAnimation(endTurnDiceMid, endTurnDiceTo));
            yield return new WaitForSeconds(diceAnimFinalWait / 2);
            players[current].Move(movements);
            // Reset once the value has been handed to Move.
            movements = 0;
        }

        public void EndGame()
        {
            ManagerSound.PlayEffect(Controller.levelUpSound);
            dicePanel.SetActive(false);
            playerSelectionPanel.SetActive(false);
            // current still points at the player who just moved, so that player is shown as the
            // winner.
            winnerImage.sprite = players[current].sr.sprite;
            winnerPanel.SetActive(true);
            enabledReturn = false;
            StartCoroutine(EnableReturn());
            audioSource.PlayOneShot(WinnerAudios[Random.Range(0, WinnerAudios.Length)]);
            audioSource.PlayOneShot(players[current].nameClip);
        }

        IEnumerator EnableReturn()
        {
            yield return new WaitForSeconds(2);
            enabledReturn = true;
        }

        public void ReturnTreeHouse()
        {
            if (enabledReturn)
            {
                // Ignored while enabledReturn is false, that is, during the first 2 seconds after
                // EndGame.
                Transitions.instance.Papers("TreeHouse");
            }
        }

        public void EndTurn()
        {
            // Wraps around the players: with maxPlayers 4, current 3 becomes 0.
            current = (current + 1) % maxPlayers;
            currentPlayerImage.sprite = players[current].sr.sprite;

            // These four coroutines run at the same time, not one after another.
            StartCoroutine(EndTurnAnimation());
            StartCoroutine(EndTurnLogoAnimation());
            StartCoroutine(PanelColor(diceBackground, ManagerPalette.TransparentBlack, panelColor));

            StartCoroutine(EndTurnDiceAnimation(endTurnDiceFrom, endTurnDiceMid));

            dicePanel.SetActive(true);
        }

        IEnumerator EndTurnAnimation()
        {
            yield return new WaitForSeconds(endTurnAnimDuration);
            dicePanel.SetActive(true);
            // IA turns roll here with the dice still disabled, so clicks can't roll for them.
            if (players[current].IA)
            {
                RollDiceStart();//IA does not trigger the recursive function in the callback , so we use this little shortcut here
            }
        }

        IEnumerator EndTurnLogoAnimation()
        {
            audioSource.PlayOneShot(StartTurnAudios[Random.Range(0, StartTurnAudios.Length)]);
            float timer = 0;
            // The icon moves and grows toward currentPlayerTransition along the curve. The loop
            // ends before the curve reaches 1, so the final values are set after the second loop.
            while (timer < currentPlayerTransitionDuration)
            {
                float r = currentPlayerTransitionCurve.Evaluate(timer / currentPlayerTransitionDuration);
                currentPlayer.localPosition = Vector2.Lerp(startingCurrentPlayerPosition, currentPlayerTransition.localPosition, r);
                currentPlayer.localScale = Vector2.Lerp(Vector2.one, Vector2.one * currentPlayerTransitionSize, r);
                timer += Time.deltaTime;
                yield return null;
            }

            // Waits for the start-turn clip to finish before playing the player's name, then waits
            // again for the name before fading the panel out.
            yield return new WaitWhile(() => audioSource.isPlaying);
            audioSource.PlayOneShot(players[current].nameClip);
            yield return new WaitForSeconds(currentPlayerTransitionWait);
            yield return new WaitWhile(() => audioSource.isPlaying);
            // The fade runs alongside the icon's return.
            StartCoroutine(PanelColor(diceBackground, panelColor, ManagerPalette.TransparentBlack));

            timer = 0;
            while (timer < currentPlayerTransitionDuration)
            {
                float r = currentPlayerTransitionCurve.Evaluate(timer / currentPlayerTransitionDuration);
                currentPlayer.localPosition = Vector2.Lerp(currentPlayerTransition.localPosition, startingCurrentPlayerPosition, r);
                currentPlayer.localScale = Vector2.Lerp(Vector2.one * currentPlayerTransitionSize, Vector2.one, r);
                timer += Time.deltaTime;
                yield return null;
            }
            currentPlayer.localPosition = startingCurrentPlayerPosition;
            currentPlayer.localScale = Vector2.one;

            // Only human turns unlock the dice here; IA turns have already rolled in
            // EndTurnAnimation.
            if (!players[current].IA)
            {
                disabledDice = false;
            }
        }

        IEnumerator EndTurnDiceAnimation(Transform fr, Transform to)
        {
            float timer = 0;
            // Starts at fr and moves along the same curve and duration as the player icon, then
            // snaps to to so that the end point is exact.
            diceTransform.localPosition = fr.localPosition;
            while (timer < currentPlayerTransitionDuration)
            {
                float r = timer / currentPlayerTransitionDuration;
                diceTransform.localPosition = Vector2.Lerp(fr.localPosition, to.localPosition, currentPlayerTransitionCurve.Evaluate(r));
                timer += Time.deltaTime;
                yield return null;
            }
            diceTransform.localPosition = to.localPosition;
            yield return new WaitForSeconds(currentPlayerTransitionWait);
        }

        IEnumerator PanelColor(Image target, Color fr, Color to)
        {
            float timer = 0;
            while (timer < backgroundTranDuration)
            {
                // A linear fade, snapped to the target colour once the time runs out.
                target.color = Color.Lerp(fr, to, timer / backgroundTranDuration);
                timer += Time.deltaTime;
                yield return null;
            }
            target.color = to;
        }
    }
}
