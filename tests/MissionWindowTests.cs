/*
 * Drives the mission scene's windows through their buttons: mission complete and fail, the restart
 * and exit confirmations, the one-button error and train-lock windows, the bot's arrival choice,
 * the target type choice, the banner and the recovery bar. Most tests load mission_1 afresh
 * through mission(). Each reads the open dialog back as one line of text, so a window's message
 * and all its captions are checked in one assertion.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Helpers;

public class MissionWindowTests
{
    /// <summary>
    /// The message is followed by the first caption in brackets, the second only while Button_2 is
    /// active, and [X] while a close button is active. A two-button confirmation reads "Restart the
    /// mission? [Okay] [Cancel]".
    /// </summary>
    static string dialog() => $"{text("Text_Message")} [{text("Text_btn1")}]" + (GameObject.Find("Button_2") ? $" [{text("Text_btn2")}]" : "") + (GameObject.Find("Button_Close") ? " [X]" : "");

    static string scene() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    [Theory]
    [InlineData("mission_1", 0, 1, 0)]
    [InlineData("mission_1", 3, 3, 0)]
    [InlineData("mission_4", 0, 4, 1)]
    public void mission_complete_keeps_the_best_progress_and_shows_an_interstitial_from_mission_4(string level, int saved, int kept, int interstitials)
    {
        Scenes.Register();
        // mission_4 reuses the mission_1 builder, so the rows differ only by scene name and saved
        // progress.
        Engine.Scenes["mission_4"] = Engine.Scenes["mission_1"];
        // The saved progress is set after the build and before the scene wakes, so it is in place
        // before the first Start.
        load(level, true, () => PlayerPrefs.SetInt("MissionComplete", saved));
        var c = GameObject.Find("Controls").GetComponent<controls>();
        c.SendMessage("mission_complete_window");
        Assert.Equal("Mission complete! [Restart] [Next mission]", dialog());
        // The window halts the game: the time multiplier and the engine force multiplier drop to
        // 0, and the progress text reads 100%.
        Assert.Equal((0f, 0f, "100%"), (c.timeMult, c.train.engine_force_mult, text("Mission_Progress")));
        // Row two saves 3, and finishing mission_1 leaves 3 stored. The mission_4 row saves 0,
        // ends with 4 stored and asks for one interstitial.
        Assert.Equal((kept, interstitials), (PlayerPrefs.GetInt("MissionComplete"), Advertisment.AD.interstitials_asked));
    }

    [Fact]
    public void restart_reloads_and_next_mission_goes_to_the_menu_with_returnobj()
    {
        var c = mission();
        c.SendMessage("mission_complete_window");
        // Restart reloads the scene. After the frame, the old controller is destroyed and converts
        // to false.
        Engine.Click("Button_1");
        Engine.Frame();
        Assert.False(c); // the old controller went with the old scene
        Assert.Null(GameObject.Find("Panel_Dialog"));
        // The new scene's Controls is looked up afresh, since c refers to the destroyed one.
        GameObject.Find("Controls").SendMessage("mission_complete_window");
        Engine.Click("Button_2");
        Assert.Equal("main_menu", scene());
        // Next mission loads main_menu, where a ReturnObj records mission_1 as its scene_name.
        Assert.Equal("mission_1", GameObject.Find("ReturnObj").GetComponent<return_in_menu>().scene_name);
    }

    [Theory]
    [InlineData("mission_fail_window", "Mission failed.")]
    [InlineData("mission_fail_by_accidend_window", "Mission failed: an accident.")]
    public void mission_fail_windows_restart_or_exit_to_menu(string window, string message)
    {
        var c = mission();
        c.SendMessage(window);
        Assert.Equal(message + " [Restart] [Exit to menu]", dialog());
        // Both fail windows stop time like the complete window. Button_1 restarts and Button_2
        // exits to the menu.
        Assert.Equal(0f, c.timeMult);
        Engine.Click("Button_1");
        Engine.Frame();
        Assert.False(c);
        GameObject.Find("Controls").SendMessage(window);
        Engine.Click("Button_2");
        Assert.Equal("main_menu", scene());
    }

    [Fact]
    public void restart_exit_switch_train_error_and_close()
    {
        var c = mission();
        Engine.Click("Button_Restart");
        Assert.Equal("Restart the mission? [Okay] [Cancel]", dialog());
        // Cancelling the restart confirmation closes it and leaves the scene and controller alive.
        Engine.Click("Button_2");
        Assert.Null(GameObject.Find("Panel_Dialog"));
        Assert.True(c);

        // The train-lock and error windows have a single button, so dialog() prints only [Okay].
        c.switch_train_fail_window(5);
        Assert.Equal("This locomotive opens after mission 5. [Okay]", dialog());
        Engine.Click("Button_1");
        c.ErrorWindow("Something went wrong.");
        Assert.Equal("Something went wrong. [Okay]", dialog());
        // With one button, Button_1 sits centred at x 0.
        Assert.Equal(0f, GameObject.Find("Button_1").transform.localPosition.x);
        Engine.Click("Button_1");
        Assert.Null(GameObject.Find("Panel_Dialog"));

        Engine.Click("Button_To_Menu");
        Assert.Equal("Exit to the main menu? [Okay] [Cancel]", dialog());
        // The two-button exit dialog moves Button_1 left to -232, so its position is set per
        // window and not left over from the error window.
        Assert.Equal(-232f, GameObject.Find("Button_1").transform.localPosition.x);
        Engine.Click("Button_1");
        Assert.Equal("main_menu", scene());
    }

    [Fact]
    public void bot_wagon_click_asks_to_stop_or_go_back()
    {
        mission();
        var bot = GameObject.Find("Bot").GetComponent<DummyTrain>();
        // Engine.Click sends OnMouseDown when the clicked object has no Button. The bot's window
        // is the one here with a close button, hence [X].
        Engine.Click("Bot_Wagon");
        Assert.Equal("What should the bot do when it arrives? [Stop] [Go back] [X]", dialog());
        Engine.Click("Button_1");
        Assert.Equal("stop", bot.on_arrival);
        Engine.Click("Bot_Wagon");
        Engine.Click("Button_2");
        Assert.Equal("reverse", bot.on_arrival);
        Engine.Click("Bot_Wagon");
        Engine.Click("Button_Close");
        Assert.Null(GameObject.Find("Panel_Dialog"));
        Engine.Click("FreeTrain_1_Wagon_1"); // not a bot's
        Assert.Null(GameObject.Find("Panel_Dialog"));
    }

    [Fact]
    public void target_type_window_starts_the_free_passenger_hunt()
    {
        var c = mission();
        Engine.Click("Button_Target_Type");
        Assert.Equal("Which task? [Passengers] [Freight]", dialog());
        // While the choice is open, the engine force multiplier is 0.
        Assert.Equal(0f, c.train.engine_force_mult);
        Engine.Click("Button_1");
        // Passengers sets currentTarget to -10, points the signal arrow at the train, clears the
        // path text and shows the hunt message.
        Assert.Equal((-10, "-> Train", "", "Pick up passengers at any station."), (c.currentTarget, text("Signal_Arrow"), text("PathAnalizer"), text("Screen_Messages")));
        Assert.Null(GameObject.Find("Panel_Dialog"));
        Engine.Click("Button_Target_Type");
        // Freight closes the window without changing the target, so currentTarget stays -10.
        Engine.Click("Button_2");
        Assert.Null(GameObject.Find("Panel_Dialog"));
        Assert.Equal(-10, c.currentTarget);
    }

    [Fact]
    public void banner_status_enable_and_click_opens_the_store_page()
    {
        var c = mission();
        // The banner starts enabled. Disabling it also removes the active Banner object, and after
        // re-enabling, a click records the opened address in Engine.OpenedUrl.
        Assert.True(c.BannerStatus());
        c.BannerEnable(false);
        Assert.False(c.BannerStatus() || GameObject.Find("Banner"));
        c.BannerEnable(true);
        Engine.Click("Banner");
        Assert.StartsWith("https://play.google.com/store/apps/details?id=", Engine.OpenedUrl);
    }

    [Fact]
    public void recovery_bar_hides_a_second_after_hide_invoke()
    {
        var c = mission();
        c.recover_slider_control(0.4f, true);
        Assert.Equal(0.4f, GameObject.Find("Recover_Slider").GetComponent<Slider>().value);
        // The hide is scheduled through an Invoke: after 45 frames (0.9 s) the bar is still
        // active, and after 10 more (1.1 s) it is gone.
        c.recover_slider_control_hide_invoke();
        Engine.Wait(0.9f);
        Assert.NotNull(GameObject.Find("Recover"));
        Engine.Wait(0.2f);
        Assert.Null(GameObject.Find("Recover"));
    }
}
