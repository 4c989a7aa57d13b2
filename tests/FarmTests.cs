/*
 * Builds a farm with one planting spot, three tool buttons wired to setState, a four-slot crate
 * and a vegetable prefab. It plays by picking a tool and clicking the plant that appears. The
 * first test checks the seed, water and shovel order. A wrong tool leaves the sprite as is, and
 * each right tool advances both the plant sprite and the hint sprite. After the harvest the plant
 * is removed, pointVegetable is paid and a radish shows in the crate. The second test lets a
 * seeded plant outlive its time: it shows the error clock, ignores watering, is destroyed, and
 * later a new plant takes the same spot.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Farm;

public class FarmTests : World
{
    static Controller Scene()
    {
        Controller game = Add<Controller>();
        game.spotParent = Make("Spots").transform;
        Make("Spot", game.spotParent).transform.position = new Vector3(-3, -1);
        game.plantas = new[] { new Controller.ImageSet { Hueco = Picture("hole"), Semilla = Picture("seeded"), Regado = Picture("watered"), Recogido = Picture("radish") } };
        game.seed = Picture("seed");
        game.water = Picture("water");
        game.shovel = Picture("shovel");
        game.error = Picture("error");
        game.seedAudio = Clip("sow");
        game.shovelAudio = Clip("dig");
        game.colorSelected = Color.yellow;
        game.time = 3;
        game.deadTime = 1;
        game.pointVegetable = 3;
        game.crate = Make("Crate");
        game.crate.transform.position = new Vector3(6, -3);
        game.CrateRadishesParent = game.crate.transform;
        for (int i = 0; i < 4; i++)
            Add<SpriteRenderer>(game.crate.transform);
        game.tools = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            // Copies the loop index so each listener keeps its own tool number; capturing i itself
            // would hand all three buttons the final value 3.
            int tool = i;
            Button button = Make("Tool" + i, null, typeof(Image), typeof(Button)).GetComponent<Button>();
            button.onClick.AddListener(() => game.setState(tool));
            game.tools[i] = button.GetComponent<Image>();
        }
        Vegetable plant = Make("Vegetable", null, typeof(Vegetable), typeof(BoxCollider2D)).GetComponent<Vegetable>();
        plant.time = 5;
        plant.vegRenderer = Add<SpriteRenderer>(plant.transform);
        plant.clockParent = Make("Clock", plant.transform);
        plant.clockRenderer = Add<SpriteRenderer>(plant.clockParent.transform);
        plant.stateRenderer = Add<SpriteRenderer>(plant.clockParent.transform);
        plant.timeRenderer = Make("Bar", plant.clockParent.transform).transform;
        // The configured Vegetable becomes the prefab that the game instantiates at spots; Plant
        // finds the live instance.
        game.vegetable = Engine.Prefab(plant.gameObject);
        return game;
    }

    static Vegetable Plant => Object.FindObjectOfType<Vegetable>();
    static void Use(Controller game, int tool) => game.tools[tool].GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void A_plant_seeded_watered_and_harvested_with_the_right_tools_scores_and_lands_in_the_crate()
    {
        Controller game = Launch("4_ThiefFarm", Scene);
        Controller.ImageSet set = game.plantas[0];
        // A plant is present after 1.5 s, showing an empty hole with the seed hint.
        Engine.Run(1.5f);
        Vegetable plant = Plant;
        Assert.Equal(set.Hueco, plant.vegRenderer.sprite);
        Assert.Equal(game.seed, plant.stateRenderer.sprite);

        // Tool 1 is the watering can; using it before seeding leaves the hole unchanged.
        Use(game, 1);
        Click(plant);
        Assert.Equal(set.Hueco, plant.vegRenderer.sprite);

        Use(game, 0);
        // Selecting a tool tints its own button colorSelected and resets the others to white.
        Assert.Equal(game.colorSelected, game.tools[0].color);
        Assert.Equal(Color.white, game.tools[1].color);
        Click(plant);
        Assert.Equal(set.Semilla, plant.vegRenderer.sprite);
        Assert.Equal(game.water, plant.stateRenderer.sprite);
        Assert.Contains("sow", LifecycleTests.Playing);
        Use(game, 1);
        Click(plant);
        Assert.Equal(set.Regado, plant.vegRenderer.sprite);
        Assert.Equal(game.shovel, plant.stateRenderer.sprite);
        Use(game, 2);
        Click(plant);
        Assert.Equal(set.Recogido, plant.vegRenderer.sprite);
        Assert.Contains("dig", LifecycleTests.Playing);
        Assert.Equal("0", Money);

        // 1.1 s covers the 1 s deadTime after the harvest, after which the plant is gone and the 3
        // points arrive.
        Engine.Run(1.1f);
        Assert.True(plant == null);
        Assert.Equal("3", Money);
        Assert.Equal(set.Recogido, game.crate.GetComponentsInChildren<SpriteRenderer>().Single(r => r.enabled).sprite);
        // The first radish goes into the crate's first slot.
        Assert.True(game.crate.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(3, PlayOut(game));
    }

    [Fact]
    public void An_untended_plant_dies_ignores_the_tools_and_frees_its_spot_for_a_new_one()
    {
        Controller game = Launch("4_ThiefFarm", Scene);
        Engine.Run(1.5f);
        Vegetable plant = Plant;
        Use(game, 0);
        Click(plant);
        // 5.1 s passes the plant's 5 s time without watering, so it dies: error clock, no hint
        // sprite.
        Engine.Run(5.1f);
        Assert.Equal(game.error, plant.clockRenderer.sprite);
        Assert.Null(plant.stateRenderer.sprite);

        Use(game, 1);
        Click(plant);
        Assert.Equal(game.plantas[0].Semilla, plant.vegRenderer.sprite);
        // The dead plant is removed within 4 s; the further 3.1 s exceeds the controller's 3 s
        // time, and a new plant appears at the spot's (-3, -1).
        Engine.Run(4);
        Assert.True(plant == null);
        Assert.Null(Plant);
        Engine.Run(3.1f);
        Assert.Equal(new Vector3(-3, -1), Plant.transform.position);
        Assert.Equal(0, PlayOut(game));
    }
}
