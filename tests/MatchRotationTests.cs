/*
 * Builds one 4-by-2 model that the game cuts into tiles, then turns tiles by clicking them.
 * Upright accepts any z angle within 45° of zero. The test checks several things. Each tile's
 * texture offset and scale cover its own eighth of the picture. A level needs every tile upright,
 * including one that was turned away. A win pays 30 and replaces all eight tiles with a new
 * picture. The level also completes when the last two turns overlap.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using MatchRotation;

public class MatchRotationTests : World
{
    static Controller Scene()
    {
        Controller game = Add<Controller>();
        game.model = Make("Model", null, typeof(MeshRenderer), typeof(Division), typeof(BoxCollider2D));
        game.model.GetComponent<MeshRenderer>().sharedMaterial = new Material();
        game.model.transform.position = new Vector3(0, -1);
        game.model.transform.localScale = new Vector3(4, 2, 1);
        game.cols = 4;
        game.textures = new[] { Picture("fox"), Picture("owl") };
        game.levelCompletedTime = 1;
        return game;
    }

    static Division[] Tiles => Object.FindObjectsOfType<Division>();
    static Material Look(Division tile) => tile.GetComponent<MeshRenderer>().material;
    /// <summary>
    /// Adding 45 and taking mod 360 puts the upright band at 0–90. For example, z 350 gives 35
    /// (upright), while z 90 gives 135 (not upright).
    /// </summary>
    static bool Upright(Division tile) => (tile.transform.eulerAngles.z + 45) % 360 < 90;

    static void Turn(Division tile)
    {
        Click(tile);
        // The 0.1 s wait lets a started turn advance before the next check or click.
        Engine.Run(0.1f);
    }

    [Fact]
    public void Turning_every_tile_upright_scores_and_builds_the_next_picture_a_turned_upright_tile_must_come_round_again()
    {
        Controller game = Launch("12_MatchRotation", Scene);
        Division[] tiles = Tiles;
        Assert.Equal(8, tiles.Length);
        Assert.True(tiles.Count(t => !Upright(t)) >= 3);
        foreach (Division tile in tiles)
        {
            // The model is centred at (0, -1) and is 4 wide and 2 high. A tile at x -1.5 maps to
            // offset 0 and one at x 0.5 to 0.5; y -1.5 and -0.5 map to 0 and 0.5.
            Vector3 p = tile.transform.position, slice = new Vector3((p.x + 1.5f) / 4, (p.y + 1.5f) / 2);
            Assert.True(((Vector3)Look(tile).mainTextureOffset - slice).magnitude < 0.01f);
            // A scale of (0.25, 0.5) is one column of four by one row of two.
            Assert.True(((Vector3)Look(tile).mainTextureScale - new Vector3(0.25f, 0.5f)).magnitude < 0.01f);
        }

        Division straight = tiles.First(Upright);
        Turn(straight);
        Assert.False(Upright(straight));
        foreach (Division tile in tiles.Where(t => t != straight))
            while (!Upright(tile))
                Turn(tile);
        Engine.Run(1);
        Assert.Equal("0", Money);
        Assert.Equal(tiles, Tiles);

        while (!Upright(straight))
            Turn(straight);
        Engine.Run(1.1f);
        Assert.Equal("30", Money);
        Assert.Equal(8, Tiles.Except(tiles).Count());
        Assert.NotEqual(Look(tiles[0]).mainTexture, Look(Tiles[0]).mainTexture);

        // The last two tiles are turned right one after the other, both turns still animating.
        Division[] last = Tiles.Where(t => !Upright(t)).Take(2).ToArray();
        foreach (Division tile in Tiles.Except(last))
            while (!Upright(tile))
                Turn(tile);
        foreach (Division tile in last)
            while ((tile.transform.eulerAngles.z + 45) % 360 < 270)
                Turn(tile);
        // A rotationTime of 0.5 s makes the second click land while the first tile is still
        // turning.
        game.rotationTime = 0.5f;
        Click(last[0]);
        Click(last[1]);
        Engine.Run(2);
        Assert.Equal("60", Money);
        Assert.Equal(60, PlayOut(game));
    }
}
