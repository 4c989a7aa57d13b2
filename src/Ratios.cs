/*
 * Scales the UI against a 1334 by 750 design resolution. Initialize stores the current screen's
 * ratios to that size. SetRectTransformScale multiplies a RectTransform's scale by the height
 * ratio, so Initialize must run first; before that the ratio is 0 and the scale would become zero.
 * MScreen and the iOS and Android tables list device resolutions as width and height pairs.
 */
using UnityEngine;

public static class Ratios {

  private static float editorY = 750f;
  private static float editorX = 1334f;
  private static float editorRatio = 1334f/750f;

  private static float ratioY;
  private static float ratioX;
  private static float ratioXY;

  public static void Initialize() {
    // Screen sizes are ints but are divided by floats, so a 1080-high screen gives 1.44.
    ratioY = Screen.height / editorY;
    ratioX = Screen.width  / editorX;
    // The aspect ratio is taken relative to the design's; the cast avoids integer division, and a
    // 1920 by 1080 screen gives about 1.
    ratioXY = ((float)Screen.width / Screen.height) / editorRatio;
  }

  public static void SetRectTransformScale(RectTransform t) {
    // The scale is multiplied, so calls compound: applying it twice on a 1.44 screen scales by
    // about 2.07.
    t.localScale *= ratioY;
  }

  public class MScreen {
    public int height;

    public int width;

    /// <summary>
    /// Width comes first, so new MScreen(480, 320) is 480 wide and 320 high.
    /// </summary>
    public MScreen(int w, int h) {
      width = w;
      height = h;
    }

    /// <summary>
    /// Compares width and height only; a non-MScreen argument leaves ms null and the field read
    /// throws.
    /// </summary>
    public override bool Equals(object obj) {
      MScreen ms = obj as MScreen;
      return height == ms.height && width == ms.width;
    }

    public override string ToString() {
      return string.Format("[MScreen] Height = {0}, Width = {1}", height, width);
    }
  }

    /// <summary>
    /// Each device's screen in pixels, from the sizes declared below.
    /// </summary>
    public static class iOS
  {
    /// <summary>
    /// Entries that share a size hold the same MScreen object, so changing one entry's fields
    /// changes all of them.
    /// </summary>
    public static MScreen iPhone4 = p480_320;
    public static MScreen iPhone4S = p480_320;
    public static MScreen iPhone5 = p1136_640;
    public static MScreen iPhone5S = p1136_640;
    public static MScreen iPhone5C = p1136_640;
    public static MScreen iPhone5SE = p1136_640;
    public static MScreen iPhone6 = p1334_750;
    public static MScreen iPhone6S = p1334_750;
    public static MScreen iPhone7 = p1334_750;
    public static MScreen iPhone8 = p1334_750;
    public static MScreen iPhone7Plus = p1920_1080;
    public static MScreen iPhone8Plus = p1920_1080;
    public static MScreen iPhone6Plus = p2208_1242;
    public static MScreen iPhone6SPlus = p2208_1242;
    public static MScreen iPhoneX = p2436_1125;
  }

  public static class Android
  {
    public static MScreen GalaxyY = p320_240;
    public static MScreen GalaxyAce = p480_320;
    public static MScreen GalaxyS3Mini = p800_480;
    public static MScreen GalaxyS3 = p1280_720;
    public static MScreen GalaxyNexus = p1280_720;
    public static MScreen GalaxyS4 = p1920_1080;
    public static MScreen GalaxyNote2 = p1280_720;
    public static MScreen GalaxyNote3 = p1920_1080;
    public static MScreen GalaxyMega = p960_540;
    public static MScreen GalaxyMegaB = p1280_720;
    public static MScreen GalaxyTab2 = p1280_800;
    public static MScreen GalaxyTab3 = p1280_800;
    public static MScreen GalaxyNote = p2560_1600;
    public static MScreen NexusS = p800_480;
    public static MScreen Nexus4 = p1200_768;
    public static MScreen Nexus5 = p1920_1080;
    public static MScreen Nexus7_1 = p1280_800;
    public static MScreen Nexus7_2 = p1824_1200;
    public static MScreen Nexus10 = p2560_1600;
    public static MScreen KindleFireHD1 = p1280_800;
    public static MScreen KindleFireHD2 = p1920_1200;
    public static MScreen KindleFireHDX1 = p1920_1200;
    public static MScreen KindleFireHDX2 = p2560_1600;
  }

  /// <summary>
  /// Ratios' static initializer creates these before any nested table reads them, so the table
  /// entries are never null.
  /// </summary>
  private static MScreen p320_240 = new MScreen(320, 240);
  private static MScreen p400_240 = new MScreen(400, 240);
  private static MScreen p432_240 = new MScreen(432, 240);
  private static MScreen p480_320 = new MScreen(480, 320);
  private static MScreen p800_480 = new MScreen(800, 480);
  private static MScreen p854_480 = new MScreen(854, 480);
  private static MScreen p960_540 = new MScreen(960, 540);
  private static MScreen p1024_600 = new MScreen(1024, 600);
  private static MScreen p1136_640 = new MScreen(1136, 640);
  private static MScreen p1200_768 = new MScreen(1200, 768);
  private static MScreen p1280_720 = new MScreen(1280, 720);
  private static MScreen p1280_800 = new MScreen(1280, 800);
  private static MScreen p1334_750 = new MScreen(1334, 750);
  private static MScreen p1400_900 = new MScreen(1400, 900);
  private static MScreen p1824_1200 = new MScreen(1824, 1200);
  private static MScreen p1920_1080 = new MScreen(1920, 1080);
  private static MScreen p1920_1200 = new MScreen(1920, 1200);
  private static MScreen p2436_1125 = new MScreen(2436, 1125);
  private static MScreen p2208_1242 = new MScreen(2208, 1242);
  private static MScreen p2560_1600 = new MScreen(2560, 1600);
}
