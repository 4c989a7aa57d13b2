/*
 * Builds a small river-crossing scene in code and plays it by clicking log labels. The board shows
 * a sum, and the right log in each row is the one whose label equals it. The test checks three
 * things. A wrong log sinks with splash particles and sets Lily to "Wrong". The sunk log is back
 * in place by the next first-row pick. Three right picks carry Benjamin to the finish, pay
 * scorePoints and return him to his start.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using CrossRiver;

public class CrossRiverTests : World
{
    static Controller Scene()
    {
        Controller game = Add<Controller>();
        game.scorePoints = 5;
        game.finishDuration = 1;
        game.sinkTime = 0.5f;
        game.jumpDuration = 1;
        game.jumpWaitTime = 0.1f;
        game.finishScale = 0.5f;
        game.board = Text(game.transform);
        game.peter = Add<Animator>(null, "Peter");
        game.lily = Add<Animator>(null, "Lily");
        game.benjamin = Add<Animator>(null, "Benjamin").transform;
        game.benjamin.position = new Vector3(0, -4);
        game.finishPosition = Make("Finish").transform;
        game.finishPosition.position = new Vector3(0, 4);
        game.waterPS = Add<ParticleSystem>();
        // Three rows of three trunks. Row r sits at y = 2r - 2 and column i at x = 3i - 3, giving
        // a grid from (-3,-2) to (3,2). Each label is a child of its trunk, so a label's parent is
        // the clickable trunk.
        TextMesh[][] rows = new TextMesh[3][];
        for (int r = 0; r < 3; r++)
        {
            rows[r] = new TextMesh[3];
            for (int i = 0; i < 3; i++)
            {
                Trunk trunk = Make("Trunk", null, typeof(Trunk), typeof(BoxCollider2D)).GetComponent<Trunk>();
                trunk.i = i;
                trunk.transform.position = new Vector3(3 * i - 3, 2 * r - 2);
                rows[r][i] = Add<TextMesh>(trunk.transform);
            }
        }
        game.firstRow = rows[0];
        game.secondRow = rows[1];
        game.thirdRow = rows[2];
        return game;
    }

    [Fact]
    public void Three_right_logs_take_Benjamin_across_and_score_a_wrong_one_sinks_and_the_crossing_restarts()
    {
        Controller game = Launch("9_CrossRiver", Scene);
        // Splits the board text on " + " and adds the parts. For example, "2 + 3" gives "5", which
        // is compared as a string with the labels.
        string Sum() => game.board.text.Split(" + ").Sum(int.Parse).ToString();
        // Single makes the test fail if a row has no label matching the sum, or more than one.
        void Right(TextMesh[] row) => Click(row.Single(t => t.text == Sum()));
        Vector3 start = game.benjamin.position;

        Right(game.firstRow);
        // After the first right pick the board holds the second row's sum, so any second-row label
        // that differs marks a wrong log.
        Transform sunk = game.secondRow.First(t => t.text != Sum()).transform.parent;
        Vector3 place = sunk.position;
        Click(sunk);
        // Waits 0.5 s, the configured sinkTime, so the log has gone down by more than one unit.
        Engine.Run(0.5f);
        Assert.True(sunk.position.y < place.y - 1);
        Assert.Equal(42, game.waterPS.particleCount);
        Assert.Equal("Wrong", game.lily.state);

        // Once the crossing restarts, the sunk log is still displaced until the next pick.
        Engine.Run(1);
        Assert.NotEqual(place, sunk.position);
        Right(game.firstRow);
        Assert.Equal(place, sunk.position);
        Right(game.secondRow);
        Right(game.thirdRow);
        Assert.Equal("Ok", game.peter.state);
        // Gives the three jumps time to end near the finish. The extra second after that, the
        // finishDuration, pays out and puts Benjamin back at his start.
        Engine.Run(4.4f);
        Assert.True((game.benjamin.position - game.finishPosition.position).magnitude < 0.2f);
        Engine.Run(1);
        Assert.Equal("5", Money);
        Assert.Equal(start, game.benjamin.position);
        Assert.Equal(5, PlayOut(game));
    }
}
