/*
 * Builds a 7-by-4 maze with three chips and segment prefabs. Every tile is a Casilla whose id
 * names the route it belongs to. Counts measures each route, Pick clicks a point covered only by
 * the chosen route's tiles, and Lit checks the red and green of their shadows. One test checks
 * that the shortest route lights green, pays 40 and is followed by a fresh board. It also checks
 * that the longest route lights red next to a green shortest one. The other test requires a route
 * tied for the fewest tiles to count as right.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Maze;

public class MazeTests : World
{
    static GameObject Segment(string name)
    {
        Casilla c = Add<Casilla>(null, name);
        c.gameObject.AddComponent<SpriteRenderer>().sprite = Picture(name);
        c.gameObject.AddComponent<BoxCollider2D>();
        c.sombra = Add<SpriteRenderer>(c.transform, "sombra");
        c.camino = Add<SpriteRenderer>(c.transform, "camino");
        return Engine.Prefab(c.gameObject);
    }

    static Controller Scene()
    {
        Controller game = Add<Controller>();
        game.centro = Make("Centro").transform;
        game.centro.position = new Vector3(-3, 2);
        game.tableroAncho = 7;
        game.tableroAlto = 4;
        game.chapas = new[] { Make("Peter"), Make("Chapa1"), Make("Chapa2") };
        game.casilla = Segment("casilla");
        game.caminoGiro1 = Segment("giro1");
        game.caminoGiro2 = Segment("giro2");
        game.caminoRecto = Segment("recto");
        game.caminoFin = Segment("fin");
        game.caminoParticula = Prefab<ParticleSystem>().gameObject;
        game.particulaTiempo = 2;
        return game;
    }

    static Casilla[] Tiles => Object.FindObjectsOfType<Casilla>();
    static Casilla[] Route(int id) => Tiles.Where(t => t.id == id).ToArray();
    static int[] Counts() => Enumerable.Range(0, 3).Select(i => Route(i).Length).ToArray();
    /// <summary>
    /// The point lies inside the tile's unit square, within 0.5 of its centre on both axes.
    /// </summary>
    static bool In(Casilla t, Vector3 p) => Mathf.Abs(p.x - t.transform.position.x) < 0.5f && Mathf.Abs(p.y - t.transform.position.y) < 0.5f;

    /// <summary>Clicks a point that only tiles of the route cover.</summary>
    static void Pick(int id)
    {
        // Samples a 20x20 grid in each tile at 0.05 steps: k = 0 gives offset (-0.475, -0.475),
        // and k = 399 gives (0.475, 0.475). It keeps the first sample no other route's tile
        // covers; First throws if there is none.
        Click(Route(id).SelectMany(t => Enumerable.Range(0, 400).Select(k => t.transform.position + new Vector3(k % 20 * 0.05f - 0.475f, k / 20 * 0.05f - 0.475f)))
            .First(p => Tiles.Where(t => In(t, p)).All(t => t.id == id)));
    }

    /// <summary>
    /// Compares only the red and green channels, and their summed difference must stay under 0.1.
    /// </summary>
    static void Lit(int id, Color c) => Assert.All(Route(id), t => Assert.True(Mathf.Abs(t.sombra.color.r - c.r) + Mathf.Abs(t.sombra.color.g - c.g) < 0.1f));

    [Fact]
    public void The_shortest_route_scores_and_a_new_board_comes_a_longer_one_loses_points()
    {
        Controller game = Launch("8_Maze", Scene);
        Casilla[] board = Tiles;
        int[] n = Counts();
        int best = System.Array.IndexOf(n, n.Min());
        Pick(best);
        Pick(best);
        Engine.Run(1);
        Lit(best, Color.green);
        Engine.Run(2.5f);
        // Every tile of the old board has been destroyed.
        Assert.All(board, t => Assert.True(t == null));
        Assert.Equal("40", Money);

        n = Counts();
        int worst = System.Array.IndexOf(n, n.Max());
        Pick(worst);
        Engine.Run(1);
        Lit(worst, Color.red);
        Lit(System.Array.IndexOf(n, n.Min()), Color.green);
        Engine.Run(2.5f);
        // The wrong route leaves the displayed money at 40.
        Assert.Equal("40", Money);
        Assert.Equal(20, PlayOut(game));
    }

    [Fact]
    public void A_route_tied_with_the_fewest_tiles_counts_as_right()
    {
        Launch("8_Maze", Scene);
        int ties = 0;
        for (int round = 1; round <= 3; round++)
        {
            int[] n = Counts();
            // LastIndexOf picks the last route with the fewest tiles, which is a tied one whenever
            // it differs from IndexOf. Exactly two of the three rounds must be ties.
            int last = System.Array.LastIndexOf(n, n.Min());
            ties += last != System.Array.IndexOf(n, n.Min()) ? 1 : 0;
            Pick(last);
            Engine.Run(1);
            Lit(last, Color.green);
            Engine.Run(2.5f);
            Assert.Equal((40 * round).ToString(), Money);
        }
        Assert.Equal(2, ties);
    }
}
