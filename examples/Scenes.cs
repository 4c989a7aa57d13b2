// The host's part that Unity's editor would hold: the objects of the menu scene and of a game
// scene, laid out in code with blank placeholder pictures and sounds. The example plays them; the
// tests build on them.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static builders for scene objects, plus mouse helpers that drive clicks through Input and the
/// engine's frames; Program inherits them, so its calls to Click, Persistent, Basics and FindPairs
/// need no class name.
/// </summary>
public class Scenes
{
    public static GameObject Make(string name, Transform parent = null, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        // With worldPositionStays false, the new object keeps its own local transform values under
        // the parent; a null parent leaves it at the scene root.
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Without a name, the object is called after the component type, so
    /// Add&lt;Text&gt;(hud.transform) makes a child named "Text".
    /// </summary>
    public static T Add<T>(Transform parent = null, string name = null) where T : Component => Make(name ?? typeof(T).Name, parent, typeof(T)).GetComponent<T>();

    /// <summary>
    /// T is put first in the type list, ahead of the extra components; the T found on the object
    /// Engine.Prefab returns is what is given back.
    /// </summary>
    public static T Prefab<T>(params Type[] more) where T : Component => Engine.Prefab(Make(typeof(T).Name, null, more.Prepend(typeof(T)).ToArray())).GetComponent<T>();

    /// <summary>
    /// The name goes on the texture, not on the sprite; the rect covers the whole 100 by 100
    /// texture, with the pivot at its centre.
    /// </summary>
    public static Sprite Picture(string name) => Sprite.Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));

    /// <summary>
    /// At 1000 samples a second in one channel, the sample count is seconds times 1000, cut down to
    /// a whole number: Clip("x", 1.5f) has 1500 samples.
    /// </summary>
    public static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    public static Text Text(Transform parent) => Add<Text>(parent);

    /// <summary>The menu's persistent objects: Main with its sound source, the ads and the transitions.</summary>
    public static Menu.Main Persistent(bool ads = false)
    {
        Menu.Main main = Add<Menu.Main>(null, "Main");
        main.AdvertismentEnabled = ads;
        main.goodAnswer = Clip("good");
        main.wrongAnswer = Clip("wrong");
        main.levelUp = Clip("levelUp");
        main.gem = Clip("gem");
        main.crowd = Clip("crowd");
        main.coins = Clip("coins");
        main.endGameNarrations = new[] { Clip("end") };
        main.newScoreGameNarrations = new[] { Clip("newScore") };
        main.congratsNarrations = new[] { Clip("congrats") };
        main.scoreAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);
        ManagerSoundSource source = Prefab<ManagerSoundSource>(typeof(AudioSource));
        // The source field is filled from the AudioSource that Prefab added next to the component.
        source.source = source.GetComponent<AudioSource>();
        main.SoundSource = source.gameObject;

        // The ads manager sits on Main's own object rather than on an object of its own.
        ManagerAds ads_ = main.gameObject.AddComponent<ManagerAds>();
        ads_.interstitialTime = 60;
        ads_.crossPromotionTime = 30;
        MoreAppsButton more = ads_.moreApps = Add<MoreAppsButton>(main.transform);
        // The moreapps folder beside the program's binaries plays the server: Uri.AbsoluteUri
        // turns each absolute path into a file URI.
        string server = System.IO.Path.Combine(AppContext.BaseDirectory, "moreapps");
        more.uriPopup = new Uri(System.IO.Path.Combine(server, "popup.xml")).AbsoluteUri;
        more.uriButton = new Uri(System.IO.Path.Combine(server, "button.xml")).AbsoluteUri;
        more.showObject = Make("Show", more.transform);
        more.showImage = Add<Image>(more.showObject.transform);
        more.moreAppsPanel = Make("Panel", more.transform);
        more.grid = Make("Grid", more.moreAppsPanel.transform, typeof(RectTransform), typeof(GridLayoutGroup), typeof(GridLayoutResize)).GetComponent<GridLayoutResize>();
        // The template is a Button whose Holder child carries one Image and one Text.
        more.appHolderTemplate = Make("Template", more.grid.transform, typeof(Button));
        Transform holder = Make("Holder", more.appHolderTemplate.transform).transform;
        Add<Image>(holder);
        Text(holder);
        more.bannerObject = Make("Banner", more.transform, typeof(Button));
        Add<Image>(Make("Frame", more.bannerObject.transform).transform);

        Transitions transitions = Add<Transitions>(null, "Transitions");
        transitions.papers = Make("Papers", transitions.transform);
        return main;
    }

    /// <summary>What every scene holds: the camera, the HUD, the store and the finish screen.</summary>
    public static Menu.HUD Basics()
    {
        // The camera stands at z -10, the same place as the first level's camera values, so points
        // at z 0 are in front of it for Point.
        Add<Camera>(null, "Main Camera").transform.position = new Vector3(0, 0, -10);
        Menu.HUD hud = Add<Menu.HUD>(null, "HUD");
        hud.money = Text(hud.transform);
        hud.moneyIcon = Make("Icon", hud.transform).transform;
        hud.time = Text(hud.transform);
        hud.board = Make("Board", hud.transform);
        hud.boardText = Text(hud.board.transform);

        Store store = Add<Store>(null, "Store");
        store.wallet = Add<Wallet>(store.transform);
        // The wallet's position is the target every coin flies to.
        store.wallet.transform.position = new Vector3(8, 4);
        store.wallet.coin = Prefab<CoinAnimation>();
        store.wallet.stars = Add<ParticleSystem>(store.transform);

        FinishScreen finish = Add<FinishScreen>(null, "FinishScreen");
        Transform panel = Make("Panel", finish.transform).transform;
        finish.newResult = Make("New", panel);
        finish.oldResult = Make("Old", panel);
        // A single reward text, the one Program prints as rewardTexts[0].
        finish.rewardTexts = new[] { Text(panel) };
        finish.gameImage = Add<Image>(panel);
        finish.confetis = Make("Confetti", finish.transform);
        return hud;
    }

    /// <summary>Narration clips, one folder a language, as the Resources folders hold them.</summary>
    public static void Narrations(params string[] languages)
    {
        // Four clips are added to each language's folder: Narrations("en") fills "Narrations/en"
        // with end, newScore, congrats and hello. ManagerSound.LoadNarrations reads the folder of
        // the player's language and keys the clips by name.
        foreach (string language in languages)
            foreach (string narration in new[] { "end", "newScore", "congrats", "hello" })
                Resources.Add("Narrations/" + language, Clip(narration));
    }

    /// <summary>A FindPairs scene: six cards, levels of four and six.</summary>
    public static FindPairs.Controller FindPairs()
    {
        FindPairs.Controller game = Add<FindPairs.Controller>();
        game.levels = new[] { 4, 6 };
        game.images = new[] { Picture("apple"), Picture("pear"), Picture("plum") };
        // The second entry sets only its size, so its position stays at Vector3.zero.
        game.cameraValues = new[] { new FindPairs.Controller.CameraValues { size = 5, position = new Vector3(0, 0, -10) }, new FindPairs.Controller.CameraValues { size = 6 } };
        game.finalCameraValues = new FindPairs.Controller.CameraValues { size = 7 };
        game.pointsPair = 2;
        game.pointsLevel = 5;
        game.waitTimeOnError = 1;
        game.cards = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            FindPairs.Card card = Add<FindPairs.Card>(null, "Card" + i);
            card.gameObject.AddComponent<BoxCollider2D>();
            // The cards stand 2 units apart on y 0: Card0 at x -5 through Card5 at x 5.
            card.transform.position = new Vector3(-5 + 2 * i, 0);
            // Picture and back are separate child renderers; Card.Turn enables one and disables
            // the other.
            card.picture = Add<SpriteRenderer>(card.transform);
            card.back = Add<SpriteRenderer>(card.transform);
            game.cards[i] = card.gameObject;
        }
        return game;
    }

    /// <summary>
    /// Input.mousePosition is set to the screen point that Camera.main gives for the world point.
    /// </summary>
    public static void Point(Vector3 world) => Input.mousePosition = Camera.main.WorldToScreenPoint(world);

    /// <summary>
    /// Clicks the transform's position, which for a card is the centre of its collider.
    /// </summary>
    public static void Click(Component target) => Click(target.transform.position);

    /// <summary>Presses the mouse button over a point of the world for a frame, then lets go.</summary>
    public static void Click(Vector3 world)
    {
        Point(world);
        Input.mouseHeld = true;
        // The press must last a whole frame for mouse-down handlers such as Card.OnMouseDown to
        // run; the second frame releases the button before the next click.
        Engine.Frame();
        Input.mouseHeld = false;
        Engine.Frame();
    }
}
