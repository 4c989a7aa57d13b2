/*
 * Builds a 4x4 grid of symbol cells, a four-slot solution strip and a Spine character, then plays
 * the word search with simulated pointer drags. Find locates the shown word among the grid symbols
 * in any straight direction, and Drag replays down, enter and up callbacks over the chosen cells.
 * One test solves three words and checks three things: money rises 10 per word, the grid grows
 * from 9 used cells to all 16, and the character alternates good and idle. The other test checks
 * that reversed, backtracking and bent drags play "wrong" and leave the word and money unchanged.
 * A drag that strays but ends along the word still scores.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Spine.Unity;
using Crosswords;

public class CrosswordsTests : World
{
    /// <summary>
    /// Scene stores the controller here on each launch, so Cells, Word and Filled can reach it
    /// without parameters.
    /// </summary>
    static Controller game;

    static Controller Scene()
    {
        game = Add<Controller>();
        game.gridImage = "abcd".Select(c => Picture(c.ToString())).ToArray();
        game.levelGridSize = new[] { new Vector2(0, 3), new Vector2(1, 4) };
        game.pointsWord = 10;
        game.pointsLevel = 5;
        game.diagonal = true;
        game.gridParent = Make("Grid", null, typeof(RectTransform)).transform;
        // Every fourth cell (i % 4 == 0) creates a new row under gridParent, and later cells reuse
        // row i / 4, giving four rows of four cells.
        for (int i = 0; i < 16; i++)
        {
            Transform row = i % 4 == 0 ? Make("Row", game.gridParent, typeof(RectTransform)).transform : game.gridParent.GetChild(i / 4);
            Grid cell = Make("Cell", row, typeof(RectTransform), typeof(Grid)).GetComponent<Grid>();
            cell.shadow = Add<Image>(cell.transform, "Shadow");
            cell.simbol = Add<Image>(cell.transform, "Simbol");
        }
        game.cloud = Make("Cloud", null, typeof(RectTransform)).transform;
        game.cloud.position = new Vector3(400, 900);
        game.solutionLayout = Make("Solution", null, typeof(RectTransform)).transform;
        for (int i = 0; i < 4; i++)
            Add<Image>(game.solutionLayout);
        game.coinsSpawn = Make("CoinsSpawn").transform;
        game.skelBenjamin = Add<SkeletonGraphic>(null, "Benjamin");
        game.idleAnimation = "idle";
        game.goodAnimation = "good";
        return game;
    }

    static Grid[] Cells => game.gridParent.GetComponentsInChildren<Grid>();
    static Sprite[] Word => game.solutionLayout.GetComponentsInChildren<Image>().Select(i => i.sprite).ToArray();
    /// <summary>
    /// A cell counts as in use when its symbol image has alpha above zero.
    /// </summary>
    static int Filled => Cells.Count(c => c.simbol.color.a > 0);

    /// <summary>The run of cells showing the word, in any of the eight directions.</summary>
    static Grid[] Find(Sprite[] word) => Cells.SelectMany(s => Enumerable.Range(0, 9).Where(d => d != 4)
            .Select(d => Enumerable.Range(0, word.Length).Select(k => Cells.FirstOrDefault(c => c.i == s.i + k * (d / 3 - 1) && c.j == s.j + k * (d % 3 - 1))).ToArray()))
        .First(run => run.All(c => c != null) && run.Select(c => c.simbol.sprite).SequenceEqual(word));

    /// <summary>
    /// Needs at least one cell. Pointer down and up both go to cells[0], and every other cell only
    /// gets an enter, in the order given.
    /// </summary>
    static void Drag(params Grid[] cells)
    {
        cells[0].PointerDownCallback();
        foreach (Grid c in cells.Skip(1))
            c.PointerEnterCallback();
        cells[0].PointerUpCallback();
    }

    [Fact]
    public void Dragging_over_the_shown_word_scores_and_brings_a_new_word_the_third_in_a_bigger_square()
    {
        Launch("11_Crosswords", Scene);
        for (int w = 1; w <= 3; w++)
        {
            Sprite[] word = Word;
            Drag(Find(word));
            Engine.Run(1);
            Assert.Equal((10 * w).ToString(), Money);
            Assert.NotEqual(word, Word);
            // Filled is read after the next word appears. After word 1 the new word still uses a
            // 3x3 area (9 cells), and after words 2 and 3 it uses all 16.
            Assert.Equal(w < 2 ? 9 : 16, Filled);
        }
        Assert.Equal("good idle good idle good idle", string.Join(" ", game.skelBenjamin.AnimationState.animations));
        Assert.Equal(35, PlayOut(game));
    }

    [Fact]
    public void A_reversed_backtracked_or_bent_drag_is_wrong_one_that_wanders_back_to_the_last_symbol_counts()
    {
        Launch("11_Crosswords", Scene);
        Sprite[] word = Word;
        Grid[] run = Find(word);
        // The off cell is in use but shares no row, column or diagonal with run[0], so no straight
        // line from the word's start passes through it.
        Grid off = Cells.First(c => c.simbol.color.a > 0 && c.i != run[0].i && c.j != run[0].j && Mathf.Abs(c.i - run[0].i) != Mathf.Abs(c.j - run[0].j));
        // The three rejected drags are the word backwards, forward then back onto run[1], and a
        // turn off the line. Indexing run[2] assumes a word of at least three symbols.
        foreach (Grid[] drag in new[] { run.Reverse().ToArray(), new[] { run[0], run[1], run[2], run[1] }, new[] { run[0], run[1], off } })
        {
            Drag(drag);
            Assert.Contains("wrong", LifecycleTests.Playing);
            Engine.Run(1);
            Assert.Equal("0", Money);
            Assert.Equal(word, Word);
        }
        // Wanders to off and back over run[2] and run[1], then ends on run[2]; this drag must
        // score the 10 points.
        Drag(run[0], run[1], off, run[2], run[1], run[2]);
        Engine.Run(1);
        Assert.Equal("10", Money);
    }
}
