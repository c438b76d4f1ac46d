/*
 * Checks the train's warnings: breakdowns of worn fast trains, the no-power warning and the fuel
 * warnings. shown() steps 0.1 s frames and counts how often a message comes up in Screen_Messages.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Helpers;

public class TrainCheckTests
{
    /// <summary>How often the message comes up on screen in the given seconds.</summary>
    static int shown(string message, float seconds)
    {
        int count = 0;
        bool was = false;
        for (float t = 0; t < seconds; t += 0.1f)
        {
            Engine.Frame(0.1f);
            bool now = text("Screen_Messages").Contains(message);
            // Counts only a change from absent to present, so a message that stays up over several
            // frames counts once.
            if (now && !was) count++;
            was = now;
        }
        return count;
    }

    static controls mission(bool breakdowns)
    {
        // train_breakdown is set after the build, before the scene wakes, so the level's flag is
        // in place before Start.
        load("mission_1", true, () => GameObject.Find("Controls").GetComponent<controls>().train_breakdown = breakdowns);
        return GameObject.Find("Controls").GetComponent<controls>();
    }

    [Theory]
    [InlineData(true, -8f, 6f, true)]
    [InlineData(true, 0.95f, 50f, false)] // not worn
    [InlineData(true, -8f, 5f, false)] // not faster than 5
    [InlineData(false, -8f, 50f, false)] // a level without breakdowns
    public void breakdown_only_for_a_worn_fast_train(bool level_breakdowns, float resource, float speed, bool broken)
    {
        var c = mission(level_breakdowns);
        (c.train.resource, c.train.speed) = (resource, speed);
        Assert.Equal(broken ? 1 : 0, shown("broken down", 6));
        Assert.Equal(broken, c.train.broken);
        // The engine force ends at 0 in every row, broken or not.
        Assert.Equal(0f, c.train.engine_force_cur);
    }

    [Fact]
    public void breakdown_help_is_shown_once()
    {
        var c = mission(true);
        (c.train.resource, c.train.speed) = (-8f, 10f);
        // Over 20 s of a broken train, the breakdown help comes up only once.
        Assert.Equal(1, shown("broken down", 20));
        Assert.True(c.train.broken);
    }

    [Fact]
    public void no_power_warning_every_30_s_only_under_throttle_with_no_push()
    {
        var c = mission(false);
        (c.train.is_electric, c.train.power_mult, c.train.engine_force_cur) = (true, 0.3f, 1f);
        Assert.Equal(3, shown("No electricity", 67)); // at 1, 32 and 63 s, each for 3 s
        // Any external push, even 0.01, suppresses the warning, and so does zero throttle with no
        // push.
        c.train.engine_force_ext = 0.01f;
        Assert.Equal(0, shown("No electricity", 35));
        (c.train.engine_force_ext, c.train.engine_force_cur) = (0f, 0f);
        Assert.Equal(0, shown("No electricity", 35));
    }

    [Fact]
    public void fuel_warnings_every_20_and_120_s_and_again_at_once_after_refuelling()
    {
        var c = mission(false);
        var fuel = GameObject.Find("Fuel_Slider").GetComponent<Slider>();
        fuel.value = 0;
        // At zero fuel, three showings in 45 s fit a 20 s repeat.
        Assert.Equal(3, shown("Out of fuel", 45));
        fuel.value = 0.1f;
        Assert.Equal(1, shown("Fuel is low", 125)); // 120 s after the last warning
        fuel.value = 1;
        // At full fuel no fuel message shows. Dropping back to 0.1 warns again within 3 s, without
        // waiting out the 120 s.
        Assert.Equal(0, shown("Fuel is", 3));
        fuel.value = 0.1f;
        Assert.Equal(1, shown("Fuel is low", 3));
    }
}
