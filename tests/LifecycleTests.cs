using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LifecycleTests : World
{
    static string Playing => string.Join(",", Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name));

    [Fact]
    public void A_launched_game_counts_down_records_its_score_and_returns_to_the_menu()
    {
        Game game = Launch("5_Sled", () => Add<Sled.Controller>());
        Assert.Equal("5_Sled", SceneManager.GetActiveScene().name);
        game.addScore(12);
        Engine.Run(1);
        Assert.Equal("59", Menu.HUD.instance.time.text);

        Engine.Run(58.5f);
        Assert.True(game.gameFinished);
        Assert.True(FinishScreen.instance.newResult.activeSelf);
        Assert.Equal("+12", FinishScreen.instance.rewardTexts[0].text);
        Assert.Contains("congrats", Playing);
        Assert.Equal(12, ManagerUser.dataLoad().Scores.Single(s => s.game == "5_Sled").score);

        Engine.Run(FinishScreen.showTime + 1.2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }
}
