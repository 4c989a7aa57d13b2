/*
 * Builds three characters with order images and a three-button food bar. It plays by reading the
 * orders as they appear and dragging foods onto characters. Orders steps frames until the bar
 * opens, Drag holds the mouse through StartAnswer and a path of points, and Serve drops each
 * recorded food on its character. The test starts with two orders. Misplaced drags and clicks do
 * not count as wrong. Right serving pays scoreCorrectOrders and logs a level-up, and the next
 * round has three orders. A wrong food sets Wrong and the round is replayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Memory;

public class MemoryTests : World
{
    static Controller Scene()
    {
        Controller game = Add<Controller>();
        game.startingOrders = 2;
        game.lvlUpCorrectOrders = 1;
        game.scoreCorrectOrders = 5;
        game.bar = (RectTransform)Make("Bar", null, typeof(RectTransform)).transform;
        game.dragImage = Add<SpriteRenderer>(null, "Drag");
        game.buttons = new Button[3];
        game.canvasImages = new Image[3];
        game.sceneImages = new SpriteRenderer[3];
        game.cloudImages = new SpriteRenderer[3];
        game.animCharacters = new Animator[3];
        for (int i = 0; i < 3; i++)
        {
            game.buttons[i] = Add<Button>(game.bar, "Food" + i);
            game.canvasImages[i] = game.buttons[i].gameObject.AddComponent<Image>();
            game.canvasImages[i].sprite = Picture("food" + i);
            MemoryAnswer who = Add<MemoryAnswer>(null, "Character" + i);
            who.gameObject.AddComponent<BoxCollider2D>();
            who.transform.position = new Vector3(4 * i - 4, 1);
            who.controller = game;
            who.answerNumber = i;
            game.animCharacters[i] = who.gameObject.AddComponent<Animator>();
            game.sceneImages[i] = Add<SpriteRenderer>(who.transform, "Order");
            game.cloudImages[i] = who.cloud = Add<SpriteRenderer>(who.transform, "Cloud");
        }
        return game;
    }

    // Character -> food of each order that fades in before the food bar opens.
    static Dictionary<int, int> Orders(Controller game)
    {
        var orders = new Dictionary<int, int>();
        float[] alpha = game.sceneImages.Select(s => s.color.a).ToArray();
        // Stops once the food bar becomes usable; the gameFinished check keeps a finished game
        // from looping forever.
        while (!game.buttons[0].interactable && !game.gameFinished)
        {
            Engine.Frame();
            for (int c = 0; c < 3; c++)
            {
                SpriteRenderer order = game.sceneImages[c];
                // Only a rising alpha counts, so an order that is fading out is not recorded. A
                // character ordering again overwrites its entry.
                if (order.color.a > alpha[c])
                    orders[c] = Array.FindIndex(game.canvasImages, f => f.sprite == order.sprite);
                alpha[c] = order.color.a;
            }
        }
        return orders;
    }

    static void Drag(Controller game, int food, params Vector3[] path)
    {
        Point(new Vector3(0, -4));
        // The mouse is held before StartAnswer, so the drag begins already pressed.
        Input.mouseHeld = true;
        game.StartAnswer(food);
        Engine.Frame();
        foreach (Vector3 p in path)
        {
            Point(p);
            Engine.Frame();
        }
        // Releases at the last point, or at the start (0, -4) when the path is empty.
        Input.mouseHeld = false;
        Engine.Frame();
    }

    static void Serve(Controller game, IEnumerable<KeyValuePair<int, int>> orders)
    {
        foreach (var o in orders)
            Drag(game, o.Value, game.sceneImages[o.Key].transform.position);
    }

    [Fact]
    public void Remembered_orders_served_right_score_and_add_an_order_a_wrong_one_restarts_the_round()
    {
        Controller game = Launch("13_Memory", Scene);
        // The bar waits at y -100 while orders are shown and moves to 0 once it opens.
        Assert.Equal(-100, game.bar.position.y);
        var orders = Orders(game);
        Assert.Equal(2, orders.Count);

        // Drops a food back at the start, away from every character; this must not count as wrong.
        Drag(game, (orders.GetValueOrDefault(0) + 1) % 3);
        var first = orders.First();
        // Passes over the right character but releases back at the start, so that order stays
        // unserved.
        Drag(game, first.Value, game.sceneImages[first.Key].transform.position, new Vector3(0, -4));
        // Pressing and releasing on a character with no order, without a drag, also must not count
        // as wrong.
        Point(game.sceneImages[Enumerable.Range(0, 3).First(c => !orders.ContainsKey(c))].transform.position);
        Input.mouseHeld = true;
        Engine.Frame();
        Input.mouseHeld = false;
        Engine.Frame();
        Assert.False(game.animCharacters[0].parameters.ContainsKey("Wrong"));
        Assert.True(game.buttons[0].interactable);
        Assert.Equal(0, game.bar.position.y);
        Serve(game, orders);
        Assert.False(game.buttons[0].interactable);
        Engine.Run(1);
        Assert.Equal("5", Money);
        Assert.Contains("Analytics: LevelUp 13_Memory", Debug.log);

        orders = Orders(game);
        Assert.Equal(3, orders.Count);
        Serve(game, orders.Take(1));
        var last = orders.Last();
        // Serves one order, then gives the last order's character the next food index, which is
        // always a different food.
        Drag(game, (last.Value + 1) % 3, game.sceneImages[last.Key].transform.position);
        Assert.False(game.buttons[0].interactable);
        Assert.Equal(true, game.animCharacters[0].parameters["Wrong"]);

        // After the wrong answer the round replays; serving it right brings money to 10, and the
        // next round still has three orders.
        Serve(game, Orders(game));
        Engine.Run(1);
        Assert.Equal("10", Money);
        Assert.Equal(3, Orders(game).Count);
        Assert.Equal(10, PlayOut(game));
    }
}
