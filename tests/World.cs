using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the scenes laid out in Scenes as Unity would and plays them with frames and the
/// pointer. Every test begins on a new device and fails on any logged error.
/// </summary>
public abstract class World : Scenes, IDisposable
{
    protected World()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "games-tests", Guid.NewGuid().ToString("N"));
        Application.systemLanguage = SystemLanguage.English;
        Screen.width = 1920;
        Screen.height = 1080;
        Restart();
    }

    /// <summary>The device is turned off and on: the world starts empty, the saved data stays.</summary>
    public static void Restart()
    {
        Engine.Reset();
        UnityEngine.Random.InitState(3);
        Narrations("br", "es");
        Engine.RegisterScene("Menu", () => { Persistent(); Basics(); });
    }

    public virtual void Dispose()
    {
        Assert.DoesNotContain(Debug.log, line => line.StartsWith("Error"));
        if (Directory.Exists(Application.persistentDataPath))
            Directory.Delete(Application.persistentDataPath, true);
    }

    public static void StartApp()
    {
        SceneManager.LoadScene("Menu");
        Engine.Frame();
    }

    /// <summary>Starts the app in the menu and launches the game from it, as the player does.</summary>
    public static T Launch<T>(string scene, Func<T> content) where T : Component
    {
        T game = null;
        Engine.RegisterScene(scene, () => { Basics(); game = content(); });
        StartApp();
        ManagerAds.LoadGame(scene);
        Engine.Run(1.2f);
        return game;
    }

    /// <summary>Lets the game run out of time and the coins land; gives what the save file holds for it.</summary>
    public static int PlayOut(Game game)
    {
        string scene = SceneManager.GetActiveScene().name;
        Engine.Run(game.gameTime + 1);
        return ManagerUser.dataLoad().Scores.Single(s => s.game == scene).score;
    }

    public static string Money => Menu.HUD.instance.money.text;
}
