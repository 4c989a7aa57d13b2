/*
 * Plays a full snakes-and-ladders game on a 12-field board built in code. Scene lays out the
 * fields, links one ladder and one snake, and creates four token prefabs, short audio clips and
 * timings, and the panels and dice that the Controller drives. The fact seeds Random, chooses
 * players, presses the mouse only on tokens[0]'s turns, and each frame records which field every
 * token is on. It then checks that turns rotate, that the ladder and snake moves happened, and
 * that the winner image matches the token that reached the last field.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SnakesAndLaders;

public class SnakesAndLadersTests : World
{
    static Controller Scene()
    {
        Controller game = Add<Controller>();
        game.board = Make("Board").transform;
        for (int i = 0; i < 12; i++)
            Add<Field>(game.board).transform.position = new Vector3(i < 6 ? i : 11 - i, i < 6 ? -1 : 1);
        Field[] f = game.board.GetComponentsInChildren<Field>();
        // Field 1 jumps forward to 9 and field 10 jumps back to 3.
        f[1].jump = f[9];
        f[10].jump = f[3];
        game.fichas = Enumerable.Range(0, 4).Select(i =>
        {
            Player p = Prefab<Player>(typeof(SpriteRenderer));
            p.sr = p.GetComponent<SpriteRenderer>();
            p.sr.sprite = Picture("token" + i);
            p.nameClip = Clip("name" + i, 0.1f);
            return p.gameObject;
        }).ToArray();
        game.StartTurnAudios = new[] { Clip("turn", 0.1f) };
        game.WinnerAudios = new[] { Clip("win", 0.1f) };
        game.NumbersAudios = Enumerable.Range(1, 6).Select(n => Clip("n" + n, 0.1f)).ToArray();
        game.moveTime = 0.1f;
        game.moveCurve = game.currentPlayerTransitionCurve = AnimationCurve.Linear(0, 0, 1, 1);
        game.maxPositionOffset = 0.1f;
        game.endTurnAnimDuration = 1;
        game.diceAnimDuration = 0.3f;
        game.diceResultDuration = 0.2f;
        game.currentPlayerTransitionDuration = game.currentPlayerTransitionWait = game.backgroundTranDuration = 0.1f;

        Transform canvas = Make("Canvas").transform;
        game.playerSelectionPanel = Make("Selection", canvas);
        game.dicePanel = Make("DicePanel", canvas);
        game.winnerPanel = Make("Winner", canvas);
        game.diceBackground = Add<Image>(game.dicePanel.transform);
        game.diceCanvasImage = Add<Image>(game.dicePanel.transform);
        game.winnerImage = Add<Image>(game.winnerPanel.transform);
        game.currentPlayer = (RectTransform)Make("Current", canvas, typeof(RectTransform), typeof(Image)).transform;
        game.currentPlayerTransition = (RectTransform)Make("Big", canvas, typeof(RectTransform)).transform;
        game.currentPlayerTransition.localPosition = new Vector3(0, 3);
        game.endTurnDiceFrom = Make("From", canvas).transform;
        game.endTurnDiceMid = Make("Mid", canvas).transform;
        game.endTurnDiceTo = Make("To", canvas).transform;
        game.endTurnDiceFrom.localPosition = new Vector3(10, 0);
        game.endTurnDiceMid.localPosition = new Vector3(7, 0);
        game.endTurnDiceTo.localPosition = new Vector3(7, -10);

        Dice dice = Make("Dice", game.dicePanel.transform, typeof(Dice), typeof(BoxCollider2D), typeof(Animator)).GetComponent<Dice>();
        game.diceTransform = dice.transform;
        game.diceAnimator = dice.GetComponent<Animator>();
        game.diceMaterials = Enumerable.Range(0, 6).Select(_ => new Material()).ToArray();
        game.diceFaces = Enumerable.Range(0, 6).Select(_ => Add<MeshRenderer>(dice.transform)).ToArray();
        game.finalFace = Add<MeshRenderer>(dice.transform);
        game.stars = Add<ParticleSystem>();
        return game;
    }

    [Fact]
    public void Turns_go_round_ladders_lift_snakes_drop_and_the_first_on_the_last_field_wins()
    {
        Controller game = Launch("16_SnakesAndLaders", Scene);
        Assert.Equal("16_SnakesAndLaders", Menu.Controller.lastGame);
        Assert.True(game.playerSelectionPanel.activeSelf);
        Field[] fields = game.board.GetComponentsInChildren<Field>();
        Image shown = game.currentPlayer.GetComponent<Image>();
        // With these rolls a computer token lands on the ladder foot, later on the snake head.
        UnityEngine.Random.InitState(7);
        // The result has four tokens, and the loop below presses only on tokens[0]'s turns, so the
        // other three must move without input.
        game.SetPlayers(1);
        Player[] tokens = game.players;
        Assert.Equal(4, tokens.Length);
        Assert.False(game.playerSelectionPanel.activeSelf);

        var turns = new List<Sprite>();
        // Every path starts at field 0.
        var paths = tokens.Select(_ => new List<int> { 0 }).ToArray();
        Point(game.endTurnDiceMid.position);
        for (int frame = 0; frame < 3000 && !game.winnerPanel.activeSelf; frame++)
        {
            if (turns.LastOrDefault() != shown.sprite)
                turns.Add(shown.sprite);
            // While tokens[0] is shown, the press flips on and off each frame so that every press
            // is a fresh click. On other turns it stays released.
            Input.mouseHeld = shown.sprite == tokens[0].sr.sprite && !Input.mouseHeld;
            Engine.Frame();
            for (int t = 0; t < 4; t++)
            {
                // A token counts as on a field when it is within 0.15 of it, which allows for
                // tokens sharing a field with small offsets. Repeated frames on the same field are
                // not added again.
                int at = System.Array.FindIndex(fields, f => (f.transform.position - tokens[t].transform.position).magnitude < 0.15f);
                if (at >= 0 && paths[t].Last() != at)
                    paths[t].Add(at);
            }
        }
        Input.mouseHeld = false;

        Assert.True(game.winnerPanel.activeSelf);
        Assert.False(game.dicePanel.activeSelf);
        Assert.True(turns.Count > 4);
        // The shown sprite must follow tokens 0, 1, 2, 3, 0, … with no skips.
        Assert.All(turns.Select((s, i) => (s, i)), x => Assert.Equal(tokens[x.i % 4].sr.sprite, x.s));
        // Wrapping each path in commas makes ",1,9," match whole field numbers, so it cannot match
        // inside 11 or 10.
        string[] seen = paths.Select(p => "," + string.Join(",", p) + ",").ToArray();
        Assert.Contains(seen, p => p.Contains(",1,9,"));
        Assert.Contains(seen, p => p.Contains(",10,3,"));
        // The winner image must belong to the token whose path ends on field 11.
        Assert.Equal(tokens[System.Array.FindIndex(seen, p => p.EndsWith(",11,"))].sr.sprite, game.winnerImage.sprite);
        Assert.False(Menu.HUD.instance.time.gameObject.activeSelf);
    }
}
