/*
 * Checks ManagerPalette colour conversions and the Utils helpers for lookups, shuffles, 2D array
 * copies and mapping UI positions to world positions, with values worked out by hand.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using EvraTro;

public class UtilsTests : World
{
    [Fact]
    public void The_palette_turns_CMYK_and_both_hex_forms_into_colours_and_colours_into_hex()
    {
        // CMYK values are percentages. r = (1-0)(1-0.2) = 0.8, g = (1-0.5)(1-0.2) = 0.4, b =
        // (1-1)(1-0.2) = 0.
        Color cmyk = ManagerPalette.CMYK2Color(0, 50, 100, 20);
        Assert.Equal(new[] { 0.8f, 0.4f, 0f }, new[] { cmyk.r, cmyk.g, cmyk.b }.Select(v => (float)System.Math.Round(v, 4)));
        // 0x12 = 18, 0xFF = 255 and 0x80 = 128. The second argument sets alpha.
        Color hex = ManagerPalette.Hex2Color(0x12FF80, 0.5f);
        Assert.Equal(new Color(18 / 255f, 1, 128 / 255f, 0.5f), hex);
        // The string form has no '#' and gives an opaque colour.
        Assert.Equal(new Color(hex.r, hex.g, hex.b, 1), ManagerPalette.Hex2Color("12FF80"));
        // Alpha is dropped and the result starts with '#'.
        Assert.Equal("#12FF80", ManagerPalette.Color2Hex(new Color32(0x12, 0xFF, 0x80, 0)));
    }

    [Fact]
    public void Utils_find_items_shuffle_indices_copy_grids_and_place_UI_in_the_world()
    {
        string[] names = { "a", "b", "c" };
        Assert.True(Utils.Contains(names, "c"));
        Assert.False(Utils.Contains(names, "d"));
        Assert.Equal(1, Utils.ContainsInt(names, "b"));
        Assert.Equal(-1, Utils.ContainsInt(names, "d"));

        int[] order = Utils.ShuffledIndexArray(10);
        Assert.Equal(Enumerable.Range(0, 10), order.OrderBy(i => i));
        // Sorting proves the result is a permutation of 0-9. The check that it differs from the
        // identity fails only if the shuffle happens to return 0-9 in order.
        Assert.NotEqual(Enumerable.Range(0, 10), order);

        int[,] grid = { { 1, 2, 3 }, { 4, 5, 6 } };
        int[,] copy = Utils.CopyArray2D(grid);
        copy[0, 0] = 9;
        // Changing the copy leaves the source grid unchanged.
        Assert.Equal(new[,] { { 9, 2, 3 }, { 4, 5, 6 } }, copy);
        Assert.Equal(1, grid[0, 0]);

        StartApp();
        RectTransform corner = Make("UI", null, typeof(RectTransform)).GetComponent<RectTransform>();
        corner.position = new Vector3(1920, 1080);
        Vector3 world = Utils.UI2world(corner);
        // The world point keeps the screen's aspect: 5 × 1920 / 1080 ≈ 8.889.
        Assert.Equal(new[] { 8.889f, 5 }, new[] { (float)System.Math.Round(world.x, 3), world.y });
    }
}
