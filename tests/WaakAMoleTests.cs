/*
 * Tests the slingshot whack-a-mole minigame. Scene builds a Controller with two phases, three
 * spots each with a trigger target one unit below its spot, a slingshot with a start and top
 * position, and a bullet prefab. Target waits for a target that has newly come up, Shown measures
 * how long it stays up, and Pull and Shoot drag the sling to aim at an x. The facts check hits,
 * scores, cooldown, particles and how long targets stay up in each phase.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using WaakAMole;

public class WaakAMoleTests : World
{
    static Controller Scene()
    {
        Controller game = Add<Controller>();
        game.gameTime = 20;
        game.goodPoints = 3;
        game.fases = new[]
        {
            new Controller.Fases { time = 20, spotDuration = 1.5f, spotRespawn = 1 },
            new Controller.Fases { time = 10, spotDuration = 0.9f, spotRespawn = 0.5f },
        };
        for (int i = 0; i < 3; i++)
        {
            Transform spot = Make("Spot" + i, game.transform, typeof(Spot)).transform;
            spot.localPosition = new Vector3(4 * i - 4, 2);
            Pos pos = Make("Pos", spot, typeof(Pos), typeof(BoxCollider2D), typeof(Animator)).GetComponent<Pos>();
            pos.GetComponent<BoxCollider2D>().isTrigger = true;
            // Each target rests one unit below its spot, and Up compares against its visible
            // position.
            pos.hidden = pos.transform.localPosition = Vector3.down;
        }
        game.slingshot = Add<Slingshot>(null, "Slingshot");
        game.slingshot.gameObject.AddComponent<BoxCollider2D>();
        game.slingshot.transform.position = new Vector3(0, -4);
        game.slingAnimator = game.slingshot.gameObject.AddComponent<Animator>();
        game.mainCamera = Camera.main;
        game.startPosition = Make("Start", game.slingshot.transform).transform;
        game.topPosition = Make("Top", game.slingshot.transform).transform;
        game.topPosition.localPosition = new Vector3(0, 7);
        game.positionCurve = AnimationCurve.Linear(0, 0, 1, 1);
        game.scaleCurve = AnimationCurve.Linear(0, 1, 1, 0.5f);
        game.shotDuration = 0.4f;
        game.shotCooldown = 1;
        game.bullet = Prefab<Bullet>(typeof(Rigidbody2D), typeof(BoxCollider2D)).gameObject;
        game.fruitSplash = Add<ParticleSystem>();
        game.smashSound = Clip("smash");
        return game;
    }

    static bool Up(Pos p) => p.transform.localPosition.Equals(p.visible);

    // The next target that comes up.
    static Pos Target()
    {
        // Each frame it compares the targets that are up with the set from before the frame and
        // returns one that has just risen. It returns null after 300 frames.
        Pos[] all = Object.FindObjectsOfType<Pos>();
        for (int i = 0; i < 300; i++)
        {
            var was = all.Where(Up).ToList();
            Engine.Frame();
            Pos fresh = all.FirstOrDefault(p => Up(p) && !was.Contains(p));
            if (fresh != null)
                return fresh;
        }
        return null;
    }

    static float Shown(Pos p)
    {
        float t = 0;
        // Counts frames at 1/30 second each while the target stays up.
        for (; Up(p); t += 1 / 30f)
            Engine.Frame();
        return t;
    }

    static void Pull(Controller game, float x)
    {
        // Presses on the slingshot, drags to (x, -5) below it, then releases. The x sets the aim.
        Point(game.slingshot.transform.position);
        Input.mouseHeld = true;
        Engine.Frame();
        Point(new Vector3(x, -5));
        Engine.Frame();
        Input.mouseHeld = false;
        Engine.Frame();
    }

    static void Shoot(Controller game, float x)
    {
        Pull(game, x);
        Engine.Run(game.shotDuration + 1);
    }

    [Fact]
    public void A_bullet_aimed_at_a_shown_target_scores_and_later_phases_show_targets_shorter()
    {
        Controller game = Launch("15_WaakAMole", Scene);
        Assert.InRange(Shown(Target()), 1.2f, 1.4f);
        Pull(game, 8);
        // The second pull falls inside the one-second cooldown, so only one bullet exists.
        Pull(game, 8);
        Assert.Single(Object.FindObjectsOfType<Bullet>());
        Engine.Run(1);
        Pos target = Target();
        Shoot(game, target.transform.position.x);
        Assert.Equal("Hit", target.GetComponent<Animator>().state);
        Assert.Equal(7, game.fruitSplash.particleCount);
        Assert.Equal("3", Money);

        Target();
        // A target still in its hidden position. Shooting at it leaves the money at 3.
        Pos hidden = Object.FindObjectsOfType<Pos>().First(p => p.transform.localPosition.Equals(p.hidden));
        Shoot(game, hidden.transform.position.x);
        Assert.Equal("3", Money);

        // Runs past the first phase, so currentLevel becomes 1 and targets stay up for less time.
        Engine.Run(game.gameTime - 9.5f);
        Assert.Equal(1, game.currentLevel);
        Assert.InRange(Shown(Target()), 0.6f, 0.8f);
        Shoot(game, Target().transform.position.x);
        Assert.Equal("6", Money);
        Assert.Equal(6, PlayOut(game));
    }

    [Fact]
    public void Targets_that_stay_out_longer_than_every_spots_respawn_keep_coming_with_and_without_hits()
    {
        Controller game = Launch("15_WaakAMole", () =>
        {
            Controller scene = Scene();
            // A single phase where targets stay up 3.2 seconds, longer than the 1-second respawn,
            // with a short cooldown.
            scene.fases = new[] { new Controller.Fases { time = 20, spotDuration = 3.2f, spotRespawn = 1 } };
            scene.shotCooldown = 0.2f;
            return scene;
        });
        Engine.Run(5);
        // After 5 seconds all three targets are up at once.
        Assert.Equal(3, Object.FindObjectsOfType<Pos>().Count(Up));
        Shoot(game, Target().transform.position.x);
        Shoot(game, Target().transform.position.x);
        Assert.Equal("6", Money);

        // A second bullet reaches the target during its hit animation.
        float x = Target().transform.position.x;
        Pull(game, x);
        Engine.Run(0.3f);
        Shoot(game, x);
        // Three hits at 3 points each give 9.
        Assert.Equal("9", Money);
        Assert.Equal(9, PlayOut(game));
    }
}
