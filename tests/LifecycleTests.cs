/*
 * Checks what every game shares: the countdown HUD, the finish screen, score saving and the return
 * to the menu. It also covers the skip path to sceneToGo, ManagerUser.scoreGame's return values
 * and ManagerScenes' additive load and unload. Playing lists the clip names of every playing
 * AudioSource, joined by commas, and other test classes use it to check sounds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LifecycleTests : World
{
    public static string Playing => string.Join(",", Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name));

    [Fact]
    public void A_launched_game_counts_down_records_its_score_and_returns_to_the_menu()
    {
        Game game = Launch("5_Sled", () => Add<Sled.Controller>());
        Assert.Equal("5_Sled", SceneManager.GetActiveScene().name);
        game.addScore(12);
        Engine.Run(1);
        // The HUD shows whole seconds left, so one second into the game it reads 59.
        Assert.Equal("59", Menu.HUD.instance.time.text);

        Engine.Run(58.5f);
        Assert.True(game.gameFinished);
        Assert.True(FinishScreen.instance.newResult.activeSelf);
        Assert.Equal("+12", FinishScreen.instance.rewardTexts[0].text);
        Assert.Contains("congrats", Playing);
        Assert.Contains("crowd", Playing);
        Assert.Equal(12, ManagerUser.dataLoad().Scores.Single(s => s.game == "5_Sled").score);

        // The finish screen stays for showTime; 1.2 s more is enough for the menu to be active.
        Engine.Run(FinishScreen.showTime + 1.2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);

        // A lower score the next time keeps the old one.
        game = Launch("5_Sled", () => Add<Sled.Controller>());
        game.addScore(5);
        Engine.Run(60);
        Assert.True(FinishScreen.instance.oldResult.activeSelf);
        // Equal rather than Contains: a result that does not beat the old one plays only "end".
        Assert.Equal("end", Playing);
        Assert.Equal(12, ManagerUser.dataLoad().Scores.Single(s => s.game == "5_Sled").score);
    }

    [Fact]
    public void The_finish_screen_skip_leaves_for_sceneToGo_once_enableTime_is_over()
    {
        // Registers the scene that skipping from this game's finish screen is expected to load.
        Engine.RegisterScene("TreeHouse", () => Basics());
        Game game = Launch("16_SnakesAndLaders", () => Add<Sled.Controller>());
        Engine.Run(game.gameTime);
        Assert.True(game.gameFinished);

        FinishScreen.instance.skip();
        // 0.2 s before enableTime the game scene is still active; 0.7 s after enableTime,
        // TreeHouse is.
        Engine.Run(FinishScreen.enableTime - 0.2f);
        Assert.Equal("16_SnakesAndLaders", SceneManager.GetActiveScene().name);
        Engine.Run(0.9f);
        Assert.Equal("TreeHouse", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ScoreGame_tells_a_first_completion_a_beaten_score_and_a_higher_old_one()
    {
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        ManagerUser.buyGame("Menu");
        // The first score returns -2. Repeating 10 returns 10, a lower 9 returns -1, and the
        // stored score stays 10.
        Assert.Equal(-2, ManagerUser.scoreGame(10));
        Assert.Equal(10, ManagerUser.scoreGame(10));
        Assert.Equal(-1, ManagerUser.scoreGame(9));
        Assert.Equal(10, ManagerUser.dataLoad().Scores.Single().score);
    }

    [Fact]
    public void UnloadScene_removes_an_additive_scene_after_a_single_load()
    {
        Engine.RegisterScene("A", () => Make("a"));
        Engine.RegisterScene("B", () => Make("b"));
        ManagerScenes.loadScene("A", ManagerScenes.mode.Single);
        ManagerScenes.loadScene("B", ManagerScenes.mode.Additive);
        Engine.Frame();
        Assert.Equal("b", Object.FindObjectsOfType<Transform>()[1].name);

        ManagerScenes.unloadScene("B");
        // Unloading B leaves only A's single object.
        Assert.Equal("a", Object.FindObjectsOfType<Transform>().Single().name);
    }
}
