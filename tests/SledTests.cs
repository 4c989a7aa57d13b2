/*
 * Runs the sled minigame across two maps. Map registers a scene with a player, a trigger finish 16
 * × 4 at x = 20, and two planes 16 wide just below the player. Scene adds a camera follower and a
 * ControllerScened listing those two maps and a launch bar. The fact holds to charge, releases to
 * launch, holds again to brake to a stop, then checks the score, the map switch and the return to
 * the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Sled;

public class SledTests : World
{
    static void Map(string name) => Engine.RegisterScene(name, () =>
    {
        Player player = Make(name, null, typeof(Player), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(Trash)).GetComponent<Player>();
        player.body = player.GetComponent<Rigidbody2D>();
        player.anim = player.GetComponent<Animator>();
        player.slideSound = Clip("slide");
        Add<ParticleSystem>(player.transform);
        GameObject finish = Make("Finish", null, typeof(Finish), typeof(BoxCollider2D), typeof(Trash));
        finish.GetComponent<BoxCollider2D>().isTrigger = true;
        finish.transform.position = new Vector3(20, 0);
        finish.transform.localScale = new Vector3(16, 4);
        for (int i = 0; i < 2; i++)
        {
            Transform plane = Make("Plane", null, typeof(BoxCollider2D), typeof(Trash)).transform;
            // Planes are centred at x = 6 and 22, so together they span -2 to 30, with their top
            // surface at y = -0.2.
            plane.position = new Vector3(6 + 16 * i, -0.7f);
            plane.localScale = new Vector3(16, 1);
        }
    });

    static ControllerScened Scene()
    {
        CameraFollowTarget cam = Camera.main.gameObject.AddComponent<CameraFollowTarget>();
        cam.sizePreview = 2;
        cam.speed = 20;
        ControllerScened game = Add<ControllerScened>();
        game.easyLevels = new[] { "MapA", "MapB" };
        game.launchBar = Make("LaunchBar");
        game.launchFillImage = Add<Image>(game.launchBar.transform);
        return game;
    }

    [Fact]
    public void A_sled_launched_and_braked_to_a_stop_in_the_finish_scores_and_the_next_map_loads()
    {
        Map("MapA");
        Map("MapB");
        ControllerScened game = Launch("5_Sled", Scene);
        Engine.Run(2);
        Assert.True(game.launchBar.activeSelf);
        Player player = Object.FindObjectOfType<Player>();
        Transform finish = Object.FindObjectOfType<Finish>().transform;

        // Holding for 0.5 seconds fills the bar past 0.1, and releasing hides the bar as the sled
        // launches.
        game.ScreenDetectionCallbackDown();
        Engine.Run(0.5f);
        Assert.True(game.launchFillImage.fillAmount > 0.1f);
        game.ScreenDetectionCallbackUp();
        Assert.False(game.launchBar.activeSelf);
        // Advances until the player reaches x = 12, the left edge of the 16-wide finish centred at
        // 20. The loop is capped at 90 frames.
        for (int i = 0; i < 90 && player.transform.position.x < finish.position.x - 8; i++)
            Engine.Frame();
        // Holding down each frame brakes the sled until its x velocity reaches zero, capped at 90
        // frames.
        for (int i = 0; i < 90 && player.body.velocity.x > 0; i++)
        {
            game.ScreenDetectionCallbackDown();
            Engine.Frame();
        }
        Assert.Equal(0, player.body.velocity.x);
        string map = player.name;

        // After 3.2 seconds the score is 15. Both old objects are destroyed, so they compare equal
        // to null, and the other map's player has loaded.
        Engine.Run(3.2f);
        Assert.Equal("15", Money);
        Assert.True(player == null && finish == null);
        Assert.NotEqual(map, Object.FindObjectOfType<Player>().name);
        Assert.Single(Object.FindObjectsOfType<Finish>());
        // Waits for the new map's launch bar. A release with no hold before it leaves the bar
        // shown.
        for (int i = 0; i < 300 && !game.launchBar.activeSelf; i++)
            Engine.Frame();
        game.ScreenDetectionCallbackUp();
        Assert.True(game.launchBar.activeSelf);
        Assert.Equal(15, PlayOut(game));
        // After the finish screen's show time plus 1.5 seconds, the active scene is Menu.
        Engine.Run(FinishScreen.showTime + 1.5f);
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
