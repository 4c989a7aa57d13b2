/*
 * Tests the sled map editor's save. A registered scene gives Sled.Editor a debug text, a window
 * and a sled object. The fact places a start, a finish and two planes, records the sled position,
 * moves the sled, saves, and reads the file back line by line. It then times how long the debug
 * text's parent stays active.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SledEditorTests : World
{
    static GameObject At(float x, float y)
    {
        GameObject go = Make("Piece");
        go.transform.position = new Vector3(x, y);
        return go;
    }

    [Fact]
    public void SaveMap_writes_every_piece_and_the_sled_start_in_order_and_shows_saved_for_three_seconds()
    {
        Engine.RegisterScene("SledEditor", () =>
        {
            Sled.Editor designer = Add<Sled.Editor>();
            designer.debugText = Text(Make("Debug").transform);
            designer.EditorWindow = Make("Window");
            designer.sled = Make("Sled");
        });
        SceneManager.LoadScene("SledEditor");
        Engine.Frame();
        Sled.Editor editor = Object.FindObjectOfType<Sled.Editor>();
        // The debug text's parent is what gets shown and hidden, and it starts inactive.
        GameObject debug = editor.debugText.transform.parent.gameObject;
        Assert.False(debug.activeSelf);

        editor.levelName = "hills";
        // The trailing slash is needed because the file name is appended directly to the path.
        editor.path = Path.Combine(Application.persistentDataPath, "maps") + "/";
        Directory.CreateDirectory(editor.path);
        editor.start = At(-8, 0);
        editor.finish = At(30, -2);
        editor.planes = new[] { At(0, -1), At(10, -1) };
        editor.sled.transform.position = new Vector3(-8, 1);
        editor.UpdateSledPosition();
        // The sled moves after UpdateSledPosition, and the saved "sled=-8,1#" shows that the save
        // writes the recorded position, not the current one.
        editor.sled.transform.position = new Vector3(4, 0);
        editor.SaveMap();

        // Each line is "name=" followed by "x,y#" for every piece of that kind. Kinds with no
        // pieces get a bare "name=".
        Assert.Equal(new[] { "start=-8,0#", "finish=30,-2#", "planes=0,-1#10,-1#", "elevations=", "mounts=", "ramps=", "sled=-8,1#" }, File.ReadAllLines(editor.path + "hills.txt"));
        Assert.Equal("saved hills.txt", editor.debugText.text);
        Assert.True(debug.activeSelf);
        // The notice is still active at 2.9 seconds and gone by 3.1.
        Engine.Run(2.9f);
        Assert.True(debug.activeSelf);
        Engine.Run(0.2f);
        Assert.False(debug.activeSelf);
    }
}
