/*
 * Tests for shared screen helpers: translated UI components, touch routing and grid and spine
 * resizing. Screens fills a registered scene with a Text, a TextMeshPro and an Image, each with
 * "br" and "es" translations, and Shown joins their current text and sprite name. Finger records
 * every Touchable callback so that call sequences can be compared. Grid builds a sized
 * GridLayoutResize with column and row counts and empty child cells.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : World
{
    /// <summary>
    /// Records the name of each touch callback in the order Touchable calls it.
    /// </summary>
    public class Finger : Touchable
    {
        public List<string> calls = new List<string>();
        public override void onTouchBegan(Touch touch) => calls.Add("began");
        public override void onTouchMoved(Touch touch) => calls.Add("moved");
        public override void onTouchStationary(Touch touch) => calls.Add("stationary");
        public override void onTouchEnded(Touch touch) => calls.Add("ended");
        public override void onTouchCanceled(Touch touch) => calls.Add("canceled");
    }

    /// <summary>
    /// Each Prepend puts its item in front, so the component order is RectTransform,
    /// CanvasRenderer, then the requested types.
    /// </summary>
    static GameObject Ui(params System.Type[] types) => Make("Ui", null, types.Prepend(typeof(CanvasRenderer)).Prepend(typeof(RectTransform)).ToArray());

    static void Screens()
    {
        Ui(typeof(Text), typeof(AutotranslatedText)).GetComponent<AutotranslatedText>().translations = new[]
        {
            new AutotranslatedText.Translation { Language = "br", Text = "Hi" }, new AutotranslatedText.Translation { Language = "es", Text = "Hola" }
        };
        Ui(typeof(TextMeshProUGUI), typeof(AutotranslatedTextMeshPro)).GetComponent<AutotranslatedTextMeshPro>().translations = new[]
        {
            new AutotranslatedTextMeshPro.Translation { Language = "br", Text = "Play" }, new AutotranslatedTextMeshPro.Translation { Language = "es", Text = "Jugar" }
        };
        Ui(typeof(Image), typeof(AutotranslatedImage)).GetComponent<AutotranslatedImage>().translations = new[]
        {
            new AutotranslatedImage.Translation { Language = "br", sprite = Picture("br") }, new AutotranslatedImage.Translation { Language = "es", sprite = Picture("es") }
        };
    }

    /// <summary>
    /// Gives "text,tmp text,sprite texture name", for example "Hi,Play,br".
    /// </summary>
    static string Shown => Object.FindObjectOfType<AutotranslatedText>().GetComponent<Text>().text + "," + Object.FindObjectOfType<TextMeshProUGUI>().text + "," + Object.FindObjectOfType<AutotranslatedImage>().GetComponent<Image>().sprite.texture.name;

    static void Open(string scene)
    {
        SceneManager.LoadScene(scene);
        // One frame after loading lets the new scene's components start and apply their
        // translation.
        Engine.Frame();
    }

    [Fact]
    public void A_listed_language_switches_the_next_screens_UpdateText_at_once_and_an_unlisted_one_changes_nothing()
    {
        Engine.RegisterScene("Screens", Screens);
        StartApp();
        Open("Screens");
        Assert.Equal("Hi,Play,br", Shown);
        // Changing the language does not touch components already shown. Only the one whose
        // UpdateText is called switches, and the other two stay in "br".
        ManagerUser.languageChange("es");
        Assert.Equal("Hi,Play,br", Shown);
        Object.FindObjectOfType<AutotranslatedText>().UpdateText();
        Assert.Equal("Hola,Play,br", Shown);

        // "xx" has no entry. Reopening the screen shows all three in Spanish, so the language
        // stays "es".
        ManagerUser.languageChange("xx");
        Open("Screens");
        Assert.Equal("Hola,Jugar,es", Shown);

        // The user data is still being loaded for more than a frame after the screen starts.
        ManagerUser.READY = false;
        // With READY false and no user info, the screen opens before the data exists. The expected
        // result shows the translations still reach "es" once dataLoad runs two frames later.
        ManagerUser.UserInfo = null;
        Open("Screens");
        Engine.Frame();
        ManagerUser.dataLoad();
        Engine.Frame();
        Assert.Equal("Hola,Jugar,es", Shown);
    }

    static Finger Target(float x)
    {
        Finger finger = Add<Finger>();
        finger.gameObject.AddComponent<BoxCollider2D>();
        finger.transform.position = new Vector3(x, 0);
        return finger;
    }

    /// <summary>
    /// Converts a world x at y = 0 to screen coordinates, so touches land on the targets at -3 and
    /// 3.
    /// </summary>
    static Touch At(int id, float x, TouchPhase phase) => new Touch { fingerId = id, phase = phase, position = Camera.main.WorldToScreenPoint(new Vector3(x, 0)) };

    static void Touches(params Touch[] touches)
    {
        Input.touches = touches;
        Engine.Frame();
    }

    [Fact]
    public void Each_finger_reaches_the_Touchable_it_began_on_and_a_free_end_reaches_the_one_under_it()
    {
        Finger a = null, b = null;
        Launch("Touch", () => { a = Target(-3); b = Target(3); return Add<MobileInput>(); });
        // Finger 0 begins on a and finger 1 on b. Later phases of each finger go to the target it
        // began on, even when the touch is over the other target.
        Touches(At(0, -3, TouchPhase.Began), At(1, 3, TouchPhase.Began));
        Touches(At(0, 3, TouchPhase.Moved), At(1, 3, TouchPhase.Stationary));
        Touches(At(0, 3, TouchPhase.Ended), At(1, 3, TouchPhase.Canceled));
        // Fingers 0 and 1 have already finished, so their moves reach no one. Finger 2 ends at -3
        // without a recorded beginning, so its end goes to a, the target under it. Finger 3 begins
        // at x = 0, over neither target.
        Touches(At(0, 3, TouchPhase.Moved), At(1, 3, TouchPhase.Moved), At(2, -3, TouchPhase.Ended), At(3, 0, TouchPhase.Began));
        // Finger 3 began on empty space, so moving onto a gives a no call.
        Touches(At(3, -3, TouchPhase.Moved));
        Assert.Equal(new[] { "began", "moved", "ended", "ended" }, a.calls);
        Assert.Equal(new[] { "began", "stationary", "canceled" }, b.calls);
    }

    static GridLayoutResize Grid(float width, float height, int cols, int rows, int children, bool vertical)
    {
        GameObject go = Make("Grid", null, typeof(RectTransform), typeof(GridLayoutGroup), typeof(GridLayoutResize));
        go.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        go.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        GridLayoutResize grid = go.GetComponent<GridLayoutResize>();
        grid.cols = cols;
        grid.rows = rows;
        // Exactly one of vertical and horizontal is set, chosen by the argument.
        grid.resizeWidthChildren = true;
        grid.vertical = vertical;
        grid.horizontal = !vertical;
        for (int i = 0; i < children; i++)
            Make("Cell", go.transform);
        return grid;
    }

    static Rect Size(Component c) => c.GetComponent<RectTransform>().rect;

    [Fact]
    public void On_1920x1080_Spine_scales_by_the_height_ratio_and_grids_split_their_rect_and_fit_their_children()
    {
        GridLayoutResize down = null, across = null;
        RectTransform spine = Launch("Layout", () =>
        {
            down = Grid(800, 200, 4, 1, 8, true);
            across = Grid(100, 200, 1, 2, 6, false);
            return Make("Spine", null, typeof(RectTransform), typeof(SpineResize)).GetComponent<RectTransform>();
        });
        Assert.Equal(1.44f, spine.localScale.x, 4);
        // down: 800 wide over 4 columns gives 200-wide cells, and they are square. Its 8 children
        // fill 2 rows, so the height is 2 × 200 = 400.
        Assert.Equal(new Vector2(200, 200), down.GetComponent<GridLayoutGroup>().cellSize);
        Assert.Equal(400, Size(down).height);
        // across: 200 high over 2 rows gives 100-pixel cells. Its 6 children fill 3 columns, so
        // the width is 3 × 100 = 300.
        Assert.Equal(300, Size(across).width);
        for (int i = 0; i < 4; i++)
            Make("Cell", down.transform);
        // With 12 children there are 3 rows, so after UpdateSize the height is 3 × 200 = 600.
        down.UpdateSize();
        Assert.Equal(600, Size(down).height);
    }
}
