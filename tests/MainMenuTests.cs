/*
 * Checks the main menu: the quit dialog's captions and buttons, localized strings being reapplied
 * only when the menu panel is shown a second time, and which menu and settings buttons the three
 * Advertisment flags hide. All tests share one static engine world, so they must not overlap.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Helpers;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MainMenuTests
{
    /// <summary>Loads main_menu with the Advertisment's flags set in the scene, before it wakes.</summary>
    static GameObject load(bool noadv = false, bool chinese = false, bool distribution = false)
    {
        // Passing false skips the first frame, so no Start has run when this returns.
        Helpers.load("main_menu", false, () =>
        {
            var ad = GameObject.Find("Advertisment").GetComponent<Advertisment>();
            (ad.noadv, ad.Is_Chinese, ad.For_Distribution) = (noadv, chinese, distribution);
        });
        return GameObject.Find("Panel_Menu");
    }

    [Fact]
    public void quit_dialog_okay_quits_cancel_hides_and_has_no_close_button()
    {
        load();
        // Runs the first frame, so every Start has run before the first click.
        Engine.Frame();
        Engine.Click("Button_Exit");
        Assert.Equal(("Quit the game?", "Okay", "Cancel"), (text("Text_Message"), text("Text_btn1"), text("Text_btn2")));
        // The quit dialog has two buttons and no close button, so no active Button_Close is found.
        Assert.Null(GameObject.Find("Button_Close"));
        Engine.Click("Button_2");
        // Cancel closes the dialog without quitting; a second Exit then Okay sets Engine.Quitted.
        Assert.Null(GameObject.Find("Panel_Dialog"));
        Assert.False(Engine.Quitted);
        Engine.Click("Button_Exit");
        Engine.Click("Button_1");
        Assert.True(Engine.Quitted);
    }

    [Fact]
    public void strings_are_reapplied_when_the_panel_is_shown_again_not_the_first_time()
    {
        var menu = load();
        // Overwrites one entry, so a later reapply of the strings shows as this value changing
        // back.
        LocalDictionary.dictionary["quit"] = "stale";
        menu.SetActive(false);
        menu.SetActive(true); // Start has not run yet: still the first showing
        // Re-enabling before the first Start does not reapply the strings.
        Assert.Equal("stale", LocalDictionary.dictionary["quit"]);
        // Start runs here; Settings then hides the menu panel and Back shows it again, a second
        // showing, which restores the entry.
        Engine.Frame();
        Engine.Click("Button_Settings");
        Engine.Click("Button_Back");
        Assert.Equal("Quit the game?", LocalDictionary.dictionary["quit"]);
    }

    /// <summary>
    /// Rows give noadv, chinese and distribution, then the hidden buttons. With no flag set, only
    /// the two Chinese privacy and terms buttons are hidden. Is_Chinese alone keeps those two but
    /// hides Ad, the social buttons and both privacy settings buttons.
    /// </summary>
    [Theory]
    [InlineData(false, false, false, "Show_Privacy_Chinese Show_Terms_Chinese")]
    [InlineData(true, false, false, "Ad Privacy_Protection_Settings Show_Privacy_Chinese Show_Terms_Chinese")]
    [InlineData(false, true, false, "Ad Soc_Discord Soc_Icq Soc_Telegram Soc_Vk Privacy_Protection_Settings Privacy_Settings")]
    [InlineData(false, false, true, "Soc_Discord Soc_Icq Soc_Telegram Soc_Vk Privacy_Settings Show_Privacy_Chinese Show_Terms_Chinese")]
    [InlineData(true, false, true, "Ad Soc_Discord Soc_Icq Soc_Telegram Soc_Vk Privacy_Protection_Settings Privacy_Settings Show_Privacy_Chinese Show_Terms_Chinese")]
    public void flags_hide_the_ad_privacy_and_social_buttons(bool noadv, bool chinese, bool distribution, string hidden)
    {
        var menu = load(noadv, chinese, distribution);
        // Reached through the Canvas transform because Transform.Find also finds an inactive
        // child, which GameObject.Find does not.
        var settings = GameObject.Find("Canvas").transform.Find("Panel_Settings_Menu");
        // Direct children of both panels in child order, so the expected string lists the menu's
        // hidden buttons first, then the settings panel's.
        var buttons = new[] { menu.transform, settings }.SelectMany(p => Enumerable.Range(0, p.childCount).Select(p.GetChild));
        // A child counts as hidden when its own activeSelf is false, and its name loses the
        // Button_ prefix, so Button_Ad is listed as Ad.
        Assert.Equal(hidden, string.Join(" ", buttons.Where(b => !b.gameObject.activeSelf).Select(b => b.name.Replace("Button_", ""))));
    }
}
