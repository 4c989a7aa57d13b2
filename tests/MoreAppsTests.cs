/*
 * Starts the app with a Menu scene whose persistent object holds ManagerAds and its
 * MoreAppsButton, then checks the cross-promotion UI built from the popup.xml app list. With ads,
 * the panel lists the active apps with their name and icon, and the button image cycles icons
 * every showTime. Once crossPromotionTime has passed, OpenMenu shows a banner whose click logs
 * "OpenURL: " for that app. Without ads nothing loads. With every app inactive, the panel stays
 * empty and the icon still cycles, but no banner shows and a warning is logged.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MoreAppsTests : World
{
    static MoreAppsButton StartMenu(bool ads, string popup = null)
    {
        // Assigned inside the scene callback, so it stays null until StartApp loads Menu.
        MoreAppsButton more = null;
        Engine.RegisterScene("Menu", () =>
        {
            more = Persistent(ads).GetComponent<ManagerAds>().moreApps;
            // A showTime of 2 makes each two-second step change the shown icon.
            more.showTime = 2;
            // A null popup keeps the component's own list address.
            more.uriPopup = popup ?? more.uriPopup;
            Basics();
        });
        StartApp();
        return more;
    }

    static string[] Opened => Debug.log.Where(l => l.StartsWith("OpenURL: ")).ToArray();

    /// <summary>
    /// Skips inactive children such as the template and gives "name:label:icon" for each entry. The
    /// label comes from the Text under child 0's child 1, and the icon from the Image under child
    /// 0's child 0.
    /// </summary>
    static string[] Entries(MoreAppsButton more) => Enumerable.Range(0, more.grid.transform.childCount).Select(more.grid.transform.GetChild)
        .Where(t => t.gameObject.activeSelf).Select(t => t.name + ":" + t.GetChild(0).GetChild(1).GetComponent<Text>().text + ":" + t.GetChild(0).GetChild(0).GetComponent<Image>().sprite.name).ToArray();

    /// <summary>Clicks the banner ManagerAds.OpenMenu shows once crossPromotionTime is over; gives the address of the app it shows.</summary>
    static string ClickBanner(MoreAppsButton more)
    {
        Engine.Run(ManagerAds.instance.crossPromotionTime);
        ManagerAds.OpenMenu();
        Assert.True(more.bannerObject.activeSelf);
        more.bannerObject.GetComponent<Button>().onClick.Invoke();
        // Drops "-banner" from the sprite name, so "numbers-banner" would give the address ending
        // in "/numbers".
        string app = more.bannerObject.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite.name.Replace("-banner", "");
        return "OpenURL: https://play.example.com/" + app;
    }

    [Fact]
    public void With_ads_the_panel_lists_the_other_active_apps_the_button_cycles_and_the_banner_opens_the_app_it_shows_once()
    {
        MoreAppsButton more = StartMenu(true);
        Engine.Run(1);
        Assert.Equal(new[] { "colors:Cores:colors-icon", "numbers:Numbers:numbers-icon" }, Entries(more));
        Assert.False(more.moreAppsPanel.activeSelf || more.showObject.activeSelf || more.bannerObject.activeSelf);
        Assert.Equal("colors-icon", more.showImage.sprite.name);
        Engine.Run(2);
        Assert.Equal("numbers-icon", more.showImage.sprite.name);
        Engine.Run(2);
        Assert.Equal("colors-icon", more.showImage.sprite.name);

        // This OpenMenu shows the cycling button but no banner.
        ManagerAds.OpenMenu();
        Assert.True(more.showObject.activeSelf);
        Assert.False(more.bannerObject.activeSelf);
        string first = ClickBanner(more);
        Assert.Equal(new[] { first }, Opened);
        string second = ClickBanner(more);
        // Each banner click logs exactly one more address.
        Assert.Equal(new[] { first, second }, Opened);
    }

    [Fact]
    public void Without_ads_nothing_loads_and_everything_stays_hidden()
    {
        MoreAppsButton more = StartMenu(false);
        Engine.Run(ManagerAds.instance.crossPromotionTime + 1);
        Assert.False(more.moreAppsPanel.activeSelf || more.showObject.activeSelf || more.appHolderTemplate.activeSelf);
        ManagerAds.OpenMenu();
        Assert.False(more.bannerObject.activeSelf);
        // Only the template child remains in the grid.
        Assert.Equal(1, more.grid.transform.childCount);
        Assert.Null(more.showImage.sprite);
        Assert.Empty(more.appsButton);
    }

    [Fact]
    public void With_no_active_app_the_button_still_cycles_the_panel_stays_empty_and_no_banner_shows()
    {
        // Copies the shipped popup.xml into persistentDataPath with every "<active>true" turned to
        // false, and passes it as a file URI.
        string popup = Path.Combine(Directory.CreateDirectory(Application.persistentDataPath).FullName, "popup.xml");
        File.WriteAllText(popup, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "moreapps", "popup.xml")).Replace("<active>true", "<active>false"));
        MoreAppsButton more = StartMenu(true, new Uri(popup).AbsoluteUri);
        Engine.Run(1);
        Assert.Empty(Entries(more));
        Assert.Equal("colors-icon", more.showImage.sprite.name);
        Engine.Run(2);
        Assert.Equal("numbers-icon", more.showImage.sprite.name);
        Engine.Run(ManagerAds.instance.crossPromotionTime);
        ManagerAds.OpenMenu();
        Assert.False(more.bannerObject.activeSelf);
        Assert.Contains("Warning: Banner app was null", Debug.log);
    }
}
