/*
 * Tests for the arithmetic basket minigame. Scene builds a Controller with three clickable
 * baskets, each holding a TextMesh answer, an arm animator whose Throw state ends after 0.5
 * seconds, and a nut with its own animator. Solve works out the board sum, and Showing finds the
 * basket whose answer text equals that result. This lets the fact click right and wrong baskets
 * and check coins, animator flags and which operations appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Operations;

public class OperationsTests : World
{
    static Controller Scene()
    {
        Controller game = Add<Controller>();
        game.pointsCorrect = 3;
        game.pointsIncorrect = 1;
        game.throwSound = Clip("throw");
        game.semiFullBasketImage = Picture("semi");
        game.fullBasketImage = Picture("full");
        game.armAnimator = Add<Animator>(null, "Arm");
        game.armAnimator.AddState("Throw", 0.5f, new EndedThrow());
        game.characterAnimators = new[] { Add<Animator>(null, "Squirrel") };
        game.nut = Make("Nut", null, typeof(Animator), typeof(OperationsNut)).GetComponent<OperationsNut>();
        game.baskets = new SpriteRenderer[3];
        game.answersText = new TextMesh[3];
        for (int i = 0; i < 3; i++)
        {
            Basket basket = Add<Basket>(null, "Basket" + i);
            basket.controller = game;
            basket.i = i;
            // The baskets sit at x = -4, 0 and 4.
            basket.transform.position = new Vector3(4 * i - 4, -2);
            basket.gameObject.AddComponent<BoxCollider2D>();
            game.baskets[i] = basket.gameObject.AddComponent<SpriteRenderer>();
            game.answersText[i] = Add<TextMesh>(basket.transform);
        }
        return game;
    }

    static string Board => Menu.HUD.instance.boardText.text;

    static int Solve(string board)
    {
        string[] t = board.Split(' ');
        int a = int.Parse(t[0]), b = int.Parse(t[2]);
        // The board must be "a op b" with single spaces. For example "7 x 3" splits into three
        // tokens and gives 21. Any operator other than +, - or x falls through to integer
        // division.
        return t[1] == "+" ? a + b : t[1] == "-" ? a - b : t[1] == "x" ? a * b : a / b;
    }

    /// <summary>
    /// If no answer text matches, FindIndex returns -1 and the array index throws.
    /// </summary>
    static SpriteRenderer Showing(Controller game, int answer) => game.baskets[Array.FindIndex(game.answersText, t => t.text == answer.ToString())];

    [Fact]
    public void Right_baskets_earn_coins_and_harder_operations_a_click_mid_throw_is_ignored_a_wrong_basket_loses_points()
    {
        Controller game = Launch("6_Operations", Scene);
        Assert.Matches(@"^\d \+ \d$", Board);
        SpriteRenderer right = Showing(game, Solve(Board));
        Click(right);
        // The nut's state names the basket 1-based, so a click on the basket at index 0 expects
        // "Basket1".
        Assert.Equal("Basket" + (Array.IndexOf(game.baskets, right) + 1), game.nut.GetComponent<Animator>().state);
        // This click comes while the throw is still running. The coin count of 1 afterwards shows
        // it had no effect.
        Click(game.baskets.First(b => b != right));
        Engine.Run(1.2f);
        Assert.Equal("1", Money);
        Assert.Equal(true, game.characterAnimators[0].parameters["Good"]);

        var operations = new List<string>();
        // Twenty more correct answers, each followed by the 0.5-second throw. The operator of each
        // board is recorded before answering.
        for (int level = 1; level <= 20; level++)
        {
            operations.Add(Board.Split(' ')[1]);
            Click(Showing(game, Solve(Board)));
            Engine.Run(0.5f);
        }
        // Distinct keeps first-seen order, so the operators must first appear in the order +, -,
        // x, ÷.
        Assert.Equal(new[] { "+", "-", "x", "÷" }, operations.Distinct());
        Assert.Contains(game.baskets, b => b.sprite == game.fullBasketImage);

        Click(game.baskets.First(b => b != Showing(game, Solve(Board))));
        Engine.Run(1.2f);
        Assert.Equal(true, game.characterAnimators[0].parameters["Wrong"]);
        // 21 coins = 1 from the first answer + 20 from the loop. The wrong basket adds none.
        Assert.Equal("21", Money);
        Assert.Equal(62, PlayOut(game));
    }
}
