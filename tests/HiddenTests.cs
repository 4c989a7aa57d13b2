/*
 * Builds a hidden-object scene from two picture prefabs, each holding three props at offsets (-2,
 * i), (0, i) and (2, i). Tap clicks the picture's position plus a prop's offset. The test checks
 * that tapping a prop other than the sought one scores nothing and keeps the answer. Finding the
 * three shown props in turn empties the answer and pays 1 each. The next picture is placed at the
 * frame each time, and the first two pictures differ.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Hidden;

public class HiddenTests : World
{
    static Controller Scene()
    {
        Controller game = Add<Controller>();
        game.answer = Add<SpriteRenderer>(null, "Answer");
        game.frame = Make("Frame");
        game.frame.transform.position = new Vector3(1, 0);
        GameObject group = Engine.Prefab(Make("Group"));
        GameObject detection = Prefab<Detection>(typeof(BoxCollider2D)).gameObject;
        game.images = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            Image image = Prefab<Image>();
            image.detection_group = group;
            image.detection = detection;
            // Sprite names carry the picture index, as in "cat0" or "key1", so the seen list can
            // tell pictures apart by their first prop.
            image.props = new[] { "cat", "hat", "key" }.Select((n, k) => new Image.Prop { prop = Picture(n + i), pos = new Vector2(2 * k - 2, i) }).ToArray();
            game.images[i] = image.gameObject;
        }
        return game;
    }

    /// <summary>
    /// Single requires each prop sprite to appear exactly once in the picture.
    /// </summary>
    static void Tap(Image picture, Sprite prop) => Click(picture.transform.position + (Vector3)picture.props.Single(p => p.prop == prop).pos);

    [Fact]
    public void Finding_the_shown_props_in_turn_scores_each_then_the_picture_and_the_pictures_come_each_once_before_repeating()
    {
        Controller game = Launch("7_Hidden", Scene);
        Image picture = Object.FindObjectOfType<Image>();
        Sprite sought = game.answer.sprite;
        Tap(picture, picture.props.First(p => p.prop != sought).prop);
        Engine.Run(1);
        Assert.Equal("0", Money);
        Assert.Same(sought, game.answer.sprite);

        var seen = new List<string>();
        for (int n = 0; n < 3; n++)
        {
            picture = Object.FindObjectOfType<Image>();
            // Each shown picture sits on the frame at (1, 0).
            Assert.Equal(game.frame.transform.position, picture.transform.position);
            seen.Add(picture.props[0].prop.name);
            for (int k = 0; k < 3; k++)
                Tap(picture, game.answer.sprite);
            Assert.Null(game.answer.sprite);
            Engine.Run(1.1f);
        }
        Assert.NotEqual(seen[0], seen[1]);
        // Three pictures of three props at 1 point each make 9.
        Assert.Equal("9", Money);
        Assert.Equal(18, PlayOut(game));
    }
}
