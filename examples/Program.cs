// Does Unity's part for one game of the collection, through the stand-in in stubs/: the menu and
// FindPairs scenes are registered by name, Main starts, the game is bought as the menu's shop would
// and launched from the menu, and a player who remembers the cards it has seen plays with the mouse
// until the time runs out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using FindPairs;

class Program : Scenes
{
    static string Hud => "money " + Menu.HUD.instance.money.text + ", time left " + Menu.HUD.instance.time.text;

    static void Main()
    {
        Narrations(Menu.Main.Languages);
        Engine.RegisterScene("Menu", () => { Persistent(); Basics(); });
        Engine.RegisterScene("3_FindPairs", () => { Basics(); FindPairs(); });
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        Console.WriteLine("Menu: money " + Menu.HUD.instance.money.text);

        if (!ManagerUser.isBought("3_FindPairs"))
            ManagerUser.buyGame("3_FindPairs");
        ManagerAds.LoadGame("3_FindPairs");
        Engine.Run(1.2f);
        Console.WriteLine("Playing " + SceneManager.GetActiveScene().name + ": " + Hud);

        // What the player has seen of each face-down card; forgotten when the board is dealt again.
        var seen = new Dictionary<Card, Sprite>();
        int faceDown = 0;
        while (!Game.instance.gameFinished)
        {
            Card[] down = UnityEngine.Object.FindObjectsOfType<Card>().Where(c => !c.picture.enabled).ToArray();
            if (down.Length > faceDown)
                seen.Clear();
            faceDown = down.Length;
            if (down.Length < 2)
            {
                Engine.Frame();
                continue;
            }
            Card first = down.FirstOrDefault(c => seen.ContainsKey(c) && down.Any(o => o != c && seen.ContainsKey(o) && seen[o] == seen[c]))
                ?? down.FirstOrDefault(c => !seen.ContainsKey(c)) ?? down[0];
            Click(first);
            seen[first] = first.picture.sprite;
            Card second = down.FirstOrDefault(c => c != first && seen.ContainsKey(c) && seen[c] == first.picture.sprite)
                ?? down.First(c => c != first && !seen.ContainsKey(c));
            Click(second);
            seen[second] = second.picture.sprite;
            if (first.picture.sprite == second.picture.sprite)
                Console.WriteLine("Found the pair of " + first.picture.sprite.name + ": " + Hud);
            Engine.Run(1.2f);
        }

        FinishScreen finish = FinishScreen.instance;
        Console.WriteLine("Time is up. Finish screen: " + (finish.newResult.activeSelf ? "new result " : "no new result ") + finish.rewardTexts[0].text);
        Engine.Run(FinishScreen.enableTime);
        finish.skip();
        Engine.Run(1.5f);
        Console.WriteLine("Back in " + SceneManager.GetActiveScene().name + ": money " + Menu.HUD.instance.money.text);
        Console.WriteLine("Save file: " + Path.Combine(Application.persistentDataPath, "Saves", "UserInfo" + Menu.Main.GameName + ".binary"));
    }
}
