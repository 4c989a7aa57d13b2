/*
 * Runs a picture word-search round on a square grid of cells. Each round fills a centred
 * sub-square with random pictures, picks a straight run of three or more cells as the target
 * sequence, and shows that sequence in the solution row. Grid cells forward pointer down, enter
 * and up to firstGrid, midGrid and lastGrid, which share the start cell (_i,_j), the latest
 * hovered cell (_ii,_jj) and the highlighted path in activeGrids. On release the dragged line is
 * compared id by id with the solution; a match scores and calls nextLevel, which may raise the
 * level and always builds the next round.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections.Generic;
using Spine.Unity;

namespace Crosswords {
    public class Controller : Game {

        public Sprite[] gridImage;
        /// <summary>
        /// Per level, x is the correctAnswers count that must be exceeded to reach that level, and
        /// y is the side length of the playable sub-square.
        /// </summary>
        public Vector2[] levelGridSize;

        int correctAnswers;

        [Header("Transition")]
        public float transStartWait = 0.3f;
        public float transDuration = 0.7f;
        public AnimationCurve transCurve = AnimationCurve.Linear(0, 1, 1, 1);
        public int pointsLevel;
        public int pointsWord;
        /// <summary>
        /// Static copies of the inspector values, set in initialization and read by every Grid's
        /// fade and mark coroutines.
        /// </summary>
        public static float TransDuration;
        public static CustomYieldInstruction TransStartWaitYield;
        public static AnimationCurve TransCurve;

        public Transform gridParent;
        [Header("Grid")]
        public Color markColor = Color.yellow;
        public Color gridColor = Color.white;
        public bool reverse = true;
        public bool diagonal = false;
        public float markTime = 0.2f;
        public static float MarkTime;

        /// <summary>
        /// Cell scripts indexed [row, column], filled from the children of gridParent.
        /// </summary>
        Grid[,] gridScripts;

        int rows, cols;

        /// <summary>
        /// The ids of the solution clue
        /// </summary>
        List<int> solution = new List<int>();

        [Header("Word")]
        public Transform cloud;
        public Transform solutionLayout;
        GameObject[] solutionObjects;
        Image[] solutionImages;

        [Header("Visuals")]
        public Transform coinsSpawn;

        [SpineAnimation]
        public string idleAnimation;
        [SpineAnimation]
        public string goodAnimation;
        public SkeletonGraphic skelBenjamin;

        List<Grid> activeGrids = new List<Grid>();
        /// <summary>
        /// Drag state: (_i,_j) is the cell where the drag began, (_ii,_jj) is the cell most
        /// recently hovered, and _drawing is set on press and cleared on release.
        /// </summary>
        int _i, _j, _ii, _jj;
        bool _drawing;

        protected override void initialization() {
            Grid.controller = this;
            Grid.GridColor = gridColor;
            Grid.MarkColor = markColor;

            // cloud's position is treated as a screen point and turned into the world point where
            // coins appear.
            coinsSpawn.position = Camera.main.ScreenToWorldPoint(cloud.position);

            MarkTime = markTime;

            correctAnswers = 0;

            TransDuration = transDuration;
            TransCurve = transCurve;
            // One shared real-time wait of half of transStartWait, which every Grid yields before
            // its fade.
            TransStartWaitYield = new WaitForSecondsRealtime(transStartWait * 0.5f);

            // Each child of gridParent is a row and each row's children are its cells; the column
            // count comes from the first row, so every row is expected to have that many cells.
            rows = gridParent.childCount;
            cols = gridParent.GetChild(0).childCount;

            gridScripts = new Grid[rows, cols];
            for(int i = 0; i < rows; i++) {
                Transform row = gridParent.GetChild(i);
                for(int j = 0; j < cols; j++) {
                    gridScripts[i, j] = row.GetChild(j).GetComponent<Grid>();
                    gridScripts[i, j].init(i, j);
                }
            }

            solutionObjects = new GameObject[solutionLayout.childCount];
            solutionImages = new Image[solutionLayout.childCount];

            for(int i = 0; i < solutionLayout.childCount; i++) {
                solutionObjects[i] = solutionLayout.GetChild(i).gameObject;
                solutionImages[i] = solutionObjects[i].GetComponent<Image>();
            }

            // Builds the first round.
            nextLevel();
        }

        /// <summary>
        /// Next level setup
        /// </summary>
        void nextLevel() {
            // The level rises by at most one per round, and only once correctAnswers is above the
            // next level's x; e.g. with a threshold of 4 the fifth correct word moves up.
            if (currentLevel < levelGridSize.Length - 1 && correctAnswers > (int)levelGridSize[currentLevel + 1].x) {
                currentLevel++;
                AnalyticsEvent.LevelUp(Menu.Controller.lastGame);
                addScore(pointsLevel);
            }

            // This sets the cells grid
            int[] colorRepetitions = new int[gridImage.Length];
            int answerSize = (int)levelGridSize[currentLevel].y;

            // Caps how often one picture appears, but the reroll only rejects a picture whose
            // count is already above the cap, so a picture can reach cap + 1; answerSize 5 gives a
            // cap of 25 / 3 = 8, so up to 9 copies.
            int maxEachColor = answerSize * answerSize / 3;
            // Centres the playable square: with 7 rows and answerSize 5 the offset is 1, so rows
            // and columns 1 to 5 are played and the border cells are blanked with id -1.
            int xyOffset = (rows - answerSize) / 2;
            for (int i = 0; i < rows; i++) {
                for (int j = 0; j < cols; j++) {
                    if (j < xyOffset || j >= answerSize + xyOffset || i < xyOffset || i >= answerSize + xyOffset)
                        gridScripts[i, j].setImage(-1, null);
                    else {
                        int randomIndex = Random.Range(0, colorRepetitions.Length);
                        while (colorRepetitions[randomIndex] > maxEachColor)
                            randomIndex = Random.Range(0, colorRepetitions.Length);
                        gridScripts[i, j].setImage(randomIndex, gridImage[randomIndex]);
                        colorRepetitions[randomIndex]++;
                    }
                }
            }

            solution.Clear();

            // solution generation
            bool solutionNeedsReverse = Random.Range(0, 2) == 0 && reverse;
            // line is the row or column used by the straight cases; the diagonal case is taken
            // only when diagonal is on and line lands on the first playable index.
            int line = Random.Range(xyOffset, answerSize + xyOffset);
            // Run length is 3 to answerSize inclusive, and startPos shifts the run so it ends on
            // the far edge of the playable square; e.g. answerSize 5, offset 1 and length 3 give
            // startPos 2 and cells 3 to 5.
            int solutionSize = Random.Range(3, answerSize + 1);
            int startPos = answerSize - solutionSize;
            if (diagonal && line == xyOffset) {
                // Runs along the main diagonal of the playable square from its top-left cell.
                for (int i = xyOffset; i < solutionSize + xyOffset; i++) {
                    int ID = gridScripts[i, i].id;
                    // For the first two words the target cells are pre-highlighted as a hint.
                    if(correctAnswers == 0 || correctAnswers == 1) gridScripts[i, i].Mark();
                    if (solutionNeedsReverse) {
                        solution.Insert(0, ID);
                    }
                    else {
                        solution.Add(ID);
                    }
                }
            }
            else if (Random.Range(0, 2) == 0) {
                for (int i = xyOffset; i < solutionSize + xyOffset; i++) {
                    int ID = gridScripts[line, i + startPos].id;
                    if (correctAnswers == 0 || correctAnswers == 1) gridScripts[line, i + startPos].Mark();
                    if (solutionNeedsReverse) {
                        solution.Insert(0, ID);
                    }
                    else {
                        solution.Add(ID);
                    }
                }
            }
            else {
                for (int i = xyOffset; i < solutionSize + xyOffset; i++) {
                    int ID = gridScripts[i + startPos, line].id;
                    if (correctAnswers == 0 || correctAnswers == 1) gridScripts[i + startPos, line].Mark();
                    if (solutionNeedsReverse) {
                        solution.Insert(0, ID);
                    }
                    else {
                        solution.Add(ID);
                    }
                }
            }

            // Shows one slot per solution id, using the id as the gridImage index because setImage
            // received that same index; surplus slots are hidden.
            for (int i = 0; i < solutionObjects.Length; i++) {
                bool inSolution = i < solution.Count;
                if (inSolution) {
                    solutionImages[i].sprite = gridImage[solution[i]];
                }

                solutionObjects[i].SetActive(inSolution);
            }
        }

        /// <summary>
        /// Callback when the player clicks the first grid of the puzzle
        /// </summary>
        /// <param name="gc">The script of the grid that the player clicked.</param>
        public void firstGrid(Grid gc) {
            if (gameFinished)
                return;
            // Start and end both begin at the pressed cell, so a release without moving gives a
            // zero-length line.
            _i = gc.i;
            _j = gc.j;
            _ii = gc.i;
            _jj = gc.j;

            _drawing = true;

            activeGrids.Add(gc);
            gc.Mark();
        }

        /// <summary>
        /// Callback when the player hovers a new grid over another.
        /// </summary>
        /// <param name="gc">The script of the grid that the player hovered.</param>
        public void midGrid(Grid gc) {
            if (gameFinished)
                return;
            if (!_drawing)
                return;

            _ii = gc.i;
            _jj = gc.j;

            // Hovering back over a cell already in the path trims everything after it; e.g. in a
            // path of 5 with the hovered cell at index 1, the last 3 cells are removed.
            if (activeGrids.Contains(gc)) {
                for (int i = activeGrids.Count - (activeGrids.IndexOf(gc) + 1); i > 0; i--) {
                    activeGrids[activeGrids.Count - 1].Clear();
                    activeGrids.RemoveAt(activeGrids.Count - 1);
                }
            }
            else {
                // The path grows by one cell only when the step from the last cell to gc equals
                // the step between the last two cells.
                bool sameDirection = activeGrids.Count >= 2;
                if (sameDirection) {
                    Grid last = activeGrids[activeGrids.Count - 1];
                    int dirI = gc.i - last.i;
                    int dirJ = gc.j - last.j;
                    Debug.Log("Dir: " + dirI + ", " + dirJ);
                    sameDirection = activeGrids[activeGrids.Count - 2].i == last.i - dirI && activeGrids[activeGrids.Count - 2].j == last.j - dirJ;
                }

                if (sameDirection) {
                    activeGrids.Add(gc);
                    gc.Mark();
                } else {
                    // Otherwise the path is rebuilt as the straight line from the start cell to
                    // gc; if gc is not on a row, column or 45-degree diagonal from the start,
                    // Direction gives length 0 and only the start cell stays highlighted.
                    int dirI, dirJ, length;
                    Direction(out dirI, out dirJ, out length);

                    ClearMiddleActiveGrids();

                    for (int i = 1; i <= length; i++) {
                        Grid newGc = gridScripts[_i + (i * dirI), _j + (i * dirJ)];
                        newGc.Mark();
                        activeGrids.Add(newGc);
                    }
                }
            }
        }

        /// <summary>
        /// Callback when the player releases the mouse.
        /// </summary>
        public void lastGrid() {
            if (gameFinished)
                return;

            // Highlights are cleared on every release, whether the answer is right or wrong.
            ClearAllActiveGrids();
            _drawing = false;

            int dirI, dirJ, length;
            // The answer is judged only from the start and end cells, not from activeGrids.
            Direction(out dirI, out dirJ, out length);

            // A line of length n covers n + 1 cells, so the count is checked before any ids.
            if(length + 1 != solution.Count) {
                ManagerSound.PlayEffect(wrongSound);
                return;
            }

            // Cells are compared in drag order from the start cell, so a reversed solution must be
            // dragged from its other end.
            for (int i = 0; i <= length; i++) {
                int id = gridScripts[_i + (dirI * i), _j + (dirJ * i)].id;
                if (id != solution[i]) {
                    ManagerSound.PlayEffect(wrongSound);
                    return;
                }
            }

            correctAnswers++;
            addScore(pointsWord);

            ManagerSound.PlayEffect(goodSound);

            skelBenjamin.AnimationState.SetAnimation(0, goodAnimation, false);
            // Plays the success animation once, then queues the looping idle animation after it.
            skelBenjamin.AnimationState.AddAnimation(0, idleAnimation, true, 0f);

            Store.instance.wallet.ScorePoints(coinsSpawn.position, pointsWord, 0f);

            // The level check and the grid rebuild both happen in nextLevel.
            nextLevel();
        }

        /// <summary>
        /// Calculates the direction of the line between the first and last grid selected.
        /// </summary>
        /// <param name="i">Direction i</param>
        /// <param name="j">Direction j</param>
        /// <param name="length">Direction length</param>
        private void Direction(out int i, out int j, out int length) {
            // Ends that are not aligned leave all three values at 0.
            i = j = length = 0;

            // Same row gives a horizontal step whose sign comes from the column difference; a zero
            // difference leaves j at -1 with length 0.
            if (_i == _ii) {
                i = 0;
                length = _jj - _j;
                j = length > 0 ? 1 : -1;
            }
            else if (_j == _jj) {
                j = 0;
                length = _ii - _i;
                i = length > 0 ? 1 : -1;
            } else if (Mathf.Abs(_ii - _i) == Mathf.Abs(_jj - _j)) {
                // A diagonal needs both differences to have equal size; each step is the sign of
                // its difference via Abs(x)/x, nonzero here because the rows differ. E.g. start
                // (1,1) and end (4,-2) give i=1, j=-1, length 3.
                i = _ii - _i;
                i = Mathf.Abs(i) / i;
                j = _jj - _j;
                j = Mathf.Abs(j) / j;
                length = _jj - _j;
            }

            // length is returned as a step count and is never negative.
            length = Mathf.Abs(length);
        }

        /// <summary>
        /// Keeps only the first cell of the path and un-highlights the rest; it reads
        /// activeGrids[0], which firstGrid provides.
        /// </summary>
        private void ClearMiddleActiveGrids() {
            for (int i = 1; i < activeGrids.Count; i++) {
                activeGrids[i].Clear();
            }
            Grid first = activeGrids[0];
            activeGrids.Clear();
            activeGrids.Add(first);
        }

        private void ClearAllActiveGrids() {
            for (int i = 0; i < activeGrids.Count; i++) {
                activeGrids[i].Clear();
            }
            activeGrids.Clear();
        }
    }
}
