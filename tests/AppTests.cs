using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AppTests : World
{
    [Serializable]
    public class Intruder { public int Money = 5; }

    static string SaveFile => Path.Combine(Application.persistentDataPath, "Saves", "UserInfo" + Menu.Main.GameName + ".binary");

    /// <summary>
    /// Registers Menu with Persistent(true); both tests that expect IsInterstitialReady to be true
    /// call this before StartApp.
    /// </summary>
    static void AdsOn() => Engine.RegisterScene("Menu", () => { Persistent(true); Basics(); });

    [Fact]
    public void A_first_start_saves_the_system_language_the_next_loads_the_save_and_a_second_Main_goes()
    {
        // The height is set before StartApp because the scale check below expects a y scale of 2
        // (to three places) at 1500 pixels.
        Screen.height = 1500;
        StartApp();
        Assert.True(File.Exists(SaveFile));
        Assert.Equal("br", ManagerUser.dataLoad().Language);
        Assert.Equal(99999, ManagerMoney.MaximumMoney);
        RectTransform rect = Make("UI", null, typeof(RectTransform)).GetComponent<RectTransform>();
        Ratios.SetRectTransformScale(rect);
        Assert.Equal(2, rect.localScale.y, 3);
        ManagerMoney.add(250);

        // A language change after the first save must not reach the stored one: the reload still
        // expects br, and only after dataErase does a start take es from Spanish.
        Application.systemLanguage = SystemLanguage.Spanish;
        Restart();
        StartApp();
        Assert.Equal("250", Money);
        Assert.Equal("br", ManagerUser.UserInfo.Language);

        // A scene that brings its own Main with a 9 second duration must leave the first Main as
        // the only one and its 0.8 unchanged.
        Menu.Main first = Menu.Main.instance;
        Engine.RegisterScene("Next", () => { Persistent().scoreAnimationDuration = 9; Basics(); });
        SceneManager.LoadScene("Next");
        Engine.Frame();
        Assert.Same(first, UnityEngine.Object.FindObjectsOfType<Menu.Main>().Single());
        Assert.Equal(0.8f, Menu.Main.ScoreAnimationDuration);

        ManagerUser.dataErase();
        Restart();
        StartApp();
        Assert.Equal("es", ManagerUser.UserInfo.Language);
    }

    [Fact]
    public void Scores_badges_games_and_items_survive_a_restart_and_dataErase_starts_afresh()
    {
        StartApp();
        // The badge asserted below is Menu's, not 5_Sled's, though 5_Sled was bought just before
        // scoreGame(7).
        ManagerUser.buyGame("Menu");
        ManagerUser.buyGame("5_Sled");
        ManagerUser.scoreGame(7);
        ManagerUser.buyItem(3);
        Restart();
        StartApp();
        Assert.True(ManagerUser.hasBadge("Menu"));
        Assert.False(ManagerUser.hasBadge("5_Sled"));
        Assert.Equal(1, ManagerUser.badgeCount());
        Assert.True(ManagerUser.isBought("5_Sled"));
        Assert.False(ManagerUser.isBought("4_Farm"));
        Assert.Equal(new[] { 3 }, ManagerUser.UserInfo.Purchases);

        ManagerUser.dataErase();
        Restart();
        StartApp();
        Assert.Empty(ManagerUser.UserInfo.Scores);
        Assert.Empty(ManagerUser.UserInfo.Purchases);
    }

    [Fact]
    public void A_save_file_holding_another_type_is_refused()
    {
        StartApp();
        // Replaces the save with a serialized object of another type; the next start is expected
        // to log exactly one error line, a SerializationException about an unexpected type.
        using (FileStream file = File.Create(SaveFile))
            new BinaryFormatter().Serialize(file, new Intruder());
        Restart();
        StartApp();
        Assert.StartsWith("Error: System.Runtime.Serialization.SerializationException: Unexpected type", Debug.log.Single(line => line.StartsWith("Error")));
        // The log is static, so the error line is removed here to keep it out of later log checks.
        Debug.log.Clear();
    }

    [Fact]
    public void Money_stops_at_zero_and_the_maximum_and_buying_the_ad_removal_turns_ads_off()
    {
        AdsOn();
        StartApp();
        // With the maximum at 100: adding 60 then subtracting 25 leaves 35, subtracting 50 from 35
        // stops at 0, adding 150 stops at 100, and subtracting 40 leaves 60; the save already
        // holds each result.
        ManagerMoney.MaximumMoney = 100;
        ManagerMoney.add(60);
        Assert.True(ManagerMoney.canPay(60));
        Assert.False(ManagerMoney.canPay(61));
        ManagerMoney.substract(25);
        Assert.Equal("35", Money);
        ManagerMoney.substract(50);
        Assert.Equal(0, ManagerUser.dataLoad().Money);
        ManagerMoney.add(150);
        Assert.Equal("100", Money);
        Assert.Equal(100, ManagerUser.dataLoad().Money);
        ManagerMoney.substract(40);
        Assert.Equal(60, ManagerUser.dataLoad().Money);

        Assert.True(ManagerAds.IsInterstitialReady());
        ManagerMoney.buyFreeAd();
        Assert.False(ManagerAds.IsInterstitialReady());
    }

    [Fact]
    public void LoadGame_covers_loads_uncovers_and_saves_and_the_interstitial_waits_its_time()
    {
        AdsOn();
        Engine.RegisterScene("5_Sled", () => Basics());
        StartApp();
        GameObject papers = Transitions.instance.papers;
        ManagerUser.UserInfo.Name = "Ana";
        ManagerAds.LoadGame("5_Sled");
        Assert.True(papers.activeSelf);
        Assert.Equal("Ana", ManagerUser.dataLoad().Name);
        // Counting from LoadGame, the scene is still Menu at 0.45 s, is 5_Sled at 0.65 s with the
        // papers still up, and they are gone by 1.15 s.
        Engine.Run(0.45f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("5_Sled", SceneManager.GetActiveScene().name);
        Assert.True(papers.activeSelf);
        Engine.Run(0.5f);
        Assert.False(papers.activeSelf);

        // At 59.65 s after LoadGame the interstitial is not ready yet and at 60.15 s it is, so its
        // wait is expected to end between the two.
        Engine.Run(58.5f);
        Assert.False(ManagerAds.IsInterstitialReady());
        Engine.Run(0.5f);
        Assert.True(ManagerAds.IsInterstitialReady());
    }

    [Fact]
    public void A_finished_rewarded_video_adds_the_reward_and_counts_the_HUD_up_to_it()
    {
        StartApp();
        ManagerMoney.add(500);
        // With 500 held, the HUD is expected to count up over 20 frames, staying within 501 to
        // 599; comparing the sorted distinct values with the list requires it to rise on every
        // frame.
        ManagerAds.instance.onRewardedVideoFinished(1, "coins");
        List<int> shown = new List<int>();
        for (int i = 0; i < 20; i++)
        {
            Engine.Frame();
            shown.Add(int.Parse(Money));
        }
        Assert.All(shown, value => Assert.InRange(value, 501, 599));
        Assert.Equal(shown.Distinct().OrderBy(v => v), shown);
        // After 0.2 s more, the HUD and the save both hold 600.
        Engine.Run(0.2f);
        Assert.Equal("600", Money);
        Assert.Equal(600, ManagerUser.dataLoad().Money);
    }
}
