/*
 * Tests for the fruit-slicing minigame, using a scene built in code. Scene gives the Controller
 * fixed burst, timing and speed settings, a fruit prefab whose slashed prefab holds two
 * rigidbodies, and three start positions that each aim straight up. Flying steps frames until a
 * fruit shows a wanted digit, and Slash drags the pointer through that fruit. The facts then
 * compare the HUD board text, the money readout and the fruit velocities with expected values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using NinjaFruit;

public class NinjaFruitTests : World
{
    static Controller Scene()
    {
        Controller game = Add<Controller>();
        game.minBurst = 1;
        game.maxBurst = 3;
        // Equal minimum and maximum values fix the spawn interval and the launch speed, so every
        // speed step can be predicted exactly.
        game.minTime = game.maxTime = 1;
        game.minVel = game.maxVel = 5;
        game.increaseTime = 5;
        game.increaseAmount = 1.25f;
        game.increaseTimes = 2;
        game.slashSound = Clip("slash");
        game.particle = Add<ParticleSystem>();
        game.background = Add<SpriteRenderer>(null, "Background").gameObject;
        game.background.GetComponent<SpriteRenderer>().sprite = Picture("sky");
        GameObject fruit = Make("Fruit", null, typeof(Fruit), typeof(Rigidbody2D), typeof(BoxCollider2D));
        Add<TextMesh>(fruit.transform);
        GameObject slashed = Make("Slashed");
        Add<Rigidbody2D>(slashed.transform);
        Add<Rigidbody2D>(slashed.transform);
        fruit.GetComponent<Fruit>().slashed = Engine.Prefab(slashed);
        game.fruit = Engine.Prefab(fruit);
        game.starts = new Position[3];
        for (int i = 0; i < 3; i++)
        {
            Position start = game.starts[i] = Add<Position>(null, "Start" + i);
            // Starts sit at x = -3, 0 and 3 with y = -6, and each has a direction child 10 units
            // straight above it.
            start.transform.position = new Vector3(3 * i - 3, -6);
            start.directions = new[] { Make("Up", start.transform).transform };
            start.directions[0].localPosition = new Vector3(0, 10);
        }
        return game;
    }

    static string Board => Menu.HUD.instance.boardText.text;
    static string Digit(Fruit f) => f.GetComponentInChildren<TextMesh>().text;

    static Fruit Flying(Func<string, bool> wanted)
    {
        // Gives up after 300 frames and returns null. The y > -4 check skips fruit still near the
        // starts at y = -6.
        for (int i = 0; i < 300; i++, Engine.Frame())
            foreach (Fruit f in UnityEngine.Object.FindObjectsOfType<Fruit>())
                if (f.transform.position.y > -4 && wanted(Digit(f)))
                    return f;
        return null;
    }

    static void Slash(Fruit fruit)
    {
        // The press begins at x = 8, off to the right, and moves onto the fruit on the next frame,
        // so the drag crosses it before release.
        Point(new Vector3(8, 0));
        Input.mouseHeld = true;
        Engine.Frame();
        Point(fruit.transform.position);
        Engine.Frame();
        Input.mouseHeld = false;
        Engine.Frame();
    }

    [Fact]
    public void Slashing_the_board_digit_splits_the_fruit_and_scores_a_wrong_digit_loses_points()
    {
        Controller game = Launch("14_NinjaFruit", Scene);
        Assert.True(Menu.HUD.instance.board.activeSelf);
        Fruit good = Flying(d => d == Board);
        Slash(good);
        // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
        // that the slashed fruit was removed.
        Assert.True(good == null);
        // The halves are the rigidbodies without a Fruit component, which here means the two from
        // the slashed prefab. They are expected to fly apart with opposite velocities.
        Rigidbody2D[] halves = UnityEngine.Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.GetComponent<Fruit>() == null).ToArray();
        Assert.Equal(2, halves.Length);
        Assert.Equal(-halves[0].velocity, halves[1].velocity);
        Engine.Run(1);
        Assert.Equal("10", Money);

        // A fruit with a different digit is slashed. The money shown stays at 10, while the final
        // result from PlayOut drops to 5.
        Slash(Flying(d => d != Board));
        Engine.Run(1);
        Assert.Equal("10", Money);
        Assert.Equal(5, PlayOut(game));
    }

    [Fact]
    public void The_board_digit_comes_at_least_every_fifth_fruit_and_speed_rises_increaseTimes_plus_one_times()
    {
        Launch("14_NinjaFruit", Scene);
        var seen = new HashSet<Fruit>();
        var digits = new List<string>();
        var speeds = new HashSet<float>();
        // seen.Add returns false for a fruit already recorded, so each fruit counts once over the
        // 750 frames, and only when it has a digit.
        for (int i = 0; i < 750; i++, Engine.Frame())
            foreach (Fruit f in UnityEngine.Object.FindObjectsOfType<Fruit>().Where(f => Digit(f) != null && seen.Add(f)))
            {
                // A board match is marked "|" and any other digit ".". Asserting that "....."
                // never occurs means no run of five non-matching fruit.
                digits.Add(Digit(f) == Board ? "|" : ".");
                // Rounding to two decimals lets products such as 5 × 1.25 × 1.25 × 1.25 = 9.765625
                // compare as 9.77.
                speeds.Add((float)Math.Round(f.GetComponent<Rigidbody2D>().velocity.y, 2));
            }
        Assert.Contains("|", digits);
        Assert.DoesNotContain(".....", string.Concat(digits));
        // Speeds are 5 × 1.25^k for k = 0..3: 5, 6.25, 7.8125 → 7.81 and 9.765625 → 9.77. That is
        // one value more than increaseTimes.
        Assert.Equal(new[] { 5, 6.25f, 7.81f, 9.77f }, speeds);
    }
}
