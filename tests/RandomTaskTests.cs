/*
 * Exercises random task generation in mission_1: the three-way choice window, passenger, freight
 * and sorting tasks, activation, and the refusals written to Screen_Messages when no task fits.
 * Results land in the controller's targets array, with slot 1 as the first stop or pickup and slot
 * 2 as the next stop or delivery, and currentTarget names the active slot. Generation runs as a
 * coroutine that Engine.Frame steps, so tests wait game seconds or count frames before reading the
 * slots. Random is seeded with 7 by load, so the draws repeat from run to run.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Helpers;

public class RandomTaskTests
{
    [Fact]
    public void choice_window_offers_three_tasks_sorting_only_with_a_hill_and_keeps_a_preselected_train()
    {
        var c = mission();
        Engine.Click("Button_Random_Task");
        // The choice uses the v2 dialog: a message followed by three button captions.
        Assert.Equal("Which task? Passengers Freight Sorting", string.Join(" ", new[] { "Text_Message_v2", "Text_v2_btn1", "Text_v2_btn2", "Text_v2_btn3" }.Select(text)));
        Assert.True(interactable("Button_v2_1") && interactable("Button_v2_2") && interactable("Button_v2_3"));
        // Without a sorting hill, only the third button, Sorting, is disabled.
        c.level_with_sorting_hill = false;
        Engine.Click("Button_Random_Task");
        Assert.False(interactable("Button_v2_3"));
        Assert.True(interactable("Button_v2_1") && interactable("Button_v2_2"));

        c.level_with_sorting_hill = true;
        Engine.Click("FreeTrain_2"); // a preselected train can't take passengers
        Assert.False(interactable("Button_v2_1"));
        Assert.True(interactable("Button_v2_2") && interactable("Button_v2_3"));

        c.level_with_sorting_hill = false;
        Engine.Click("FreeTrain_1"); // without a hill its freight task is generated at once
        Engine.Wait(5);
        // The free train's click skips the window: slot 1 becomes a type 2 pickup named
        // FreeTrain_1, and slot 2 a type 1 delivery.
        Assert.Equal((2, "FreeTrain_1", 1), (c.targets[1].type, c.targets[1].name, c.targets[2].type));
    }

    [Fact]
    public void passenger_task_gives_two_stops_away_from_the_current_station()
    {
        var c = mission();
        Engine.Click("Button_Random_Task");
        Engine.Click("Button_v2_1");
        Engine.Wait(5);
        var (first, second) = (c.targets[1], c.targets[2]);
        // Both slots become type 0 stops, and the active target goes back to slot 1.
        Assert.Equal((0, 0, 1), (first.type, second.type, c.currentTarget));
        Assert.DoesNotContain(first.station, new[] { 1, 2 }); // current, too short
        Assert.DoesNotContain(second.station, new[] { 1, 2, first.station });
        Assert.Contains("A new task is generated.", text("Screen_Messages"));
        // PathAnalizer names the active target and its type.
        Assert.Equal("target 1, type 0", text("PathAnalizer"));
    }

    [Fact]
    public void electric_train_only_stops_on_electrified_paths()
    {
        var c = mission();
        c.train.is_electric = true;
        Array.Fill(c.pathanalizer.electricity, 0f, 20, 100); // only station 1, where the train stands, keeps its wire
        // Starts generation directly as a coroutine, without the choice window.
        c.StartCoroutine(c.generate_random_passenger_task(2, 1));
        Engine.Wait(5);
        Assert.Equal("! No task could be generated.", text("Screen_Messages"));
        // A refused task leaves slots 1 and 2 as the scene built them, at stations 5 and 3.
        Assert.Equal((5, 3), (c.targets[1].station, c.targets[2].station));
    }

    [Fact]
    public void refused_when_the_doors_cant_open()
    {
        var c = mission();
        // A train whose doors can't open is refused within a second, before any station is drawn.
        c.train.allow_door_open = false;
        c.StartCoroutine(c.generate_random_passenger_task(2, 1));
        Engine.Wait(1);
        Assert.Equal("! Use a passenger train for this task.", text("Screen_Messages"));
        Assert.Equal((5, 3), (c.targets[1].station, c.targets[2].station));
    }

    [Fact]
    public void gives_up_after_199_draws_and_can_try_again()
    {
        var c = mission();
        // A 1000-long train fits no station, so every draw fails. The draws are spread over
        // frames: there is no message after 195 frames, and the refusal comes within the next 10.
        c.train.length = 1000;
        c.StartCoroutine(c.generate_random_passenger_task(2, 1));
        frames(195);
        Assert.Equal("", text("Screen_Messages"));
        frames(10);
        Assert.Equal("! No task could be generated.", text("Screen_Messages"));
        // A failed run does not block a second one: at length 50 the next attempt succeeds.
        c.train.length = 50;
        c.StartCoroutine(c.generate_random_passenger_task(2, 1));
        Engine.Wait(5);
        Assert.Contains("A new task is generated.", text("Screen_Messages"));
    }

    [Fact]
    public void single_task_regenerates_only_the_next_stop()
    {
        var c = mission();
        var first = c.targets[1];
        c.StartCoroutine(c.generate_random_passenger_task(1, 0));
        Engine.Wait(5);
        // Generation with (1, 0) keeps slot 1's object and redraws only slot 2.
        Assert.Same(first, c.targets[1]);
        Assert.DoesNotContain(c.targets[2].station, new[] { 1, 2, 5, 6 }); // 5 is target 1's
        Assert.Equal(1, c.currentTarget);
    }

    [Fact]
    public void freight_task_takes_a_free_train_to_a_free_freight_path()
    {
        var c = mission();
        Engine.Click("Button_Random_Task");
        Engine.Click("Button_v2_2");
        Engine.Wait(5);
        var (pickup, delivery) = (c.targets[1], c.targets[2]);
        // The delivery goes to path 3, the freight path, while the active slot stays 1.
        Assert.Equal((2, 1, 3, 1), (pickup.type, delivery.type, delivery.path, c.currentTarget));
        Assert.StartsWith("FreeTrain_", pickup.name);
        // Pickup and delivery share one wagons array, so the delivery is for exactly the picked-up
        // wagons.
        Assert.Same(pickup.wagons_tc, delivery.wagons_tc);
        Assert.Equal("-> " + pickup.name, text("Signal_Arrow"));
        Assert.Null(GameObject.Find("Target_Wagons_Indicator"));
    }

    [Fact]
    public void freight_path_must_be_free_and_long_enough()
    {
        var c = mission();
        // Only station 4's freight path keeps a free stretch, points 72 to 74 (100 long).
        for (int p = 0; p < c.pathanalizer.occupied.Length; p++) c.pathanalizer.occupied[p] = p >= 72 && p <= 74 ? 0 : 9;
        Engine.Click("FreeTrain_2"); // five wagons of 20
        Engine.Click("Button_v2_2");
        Engine.Wait(5);
        // The free points 72 to 74 give a stretch 100 long, which fits FreeTrain_2's 5 × 20 = 100
        // exactly, so the delivery covers that whole stretch.
        Assert.Equal((4, 3, 72f, 74f), (c.targets[2].station, c.targets[2].path, c.targets[2].start, c.targets[2].end));

        // With no free stretch longer than 100, the refused task leaves FreeTrain_2's task in slot
        // 1.
        foreach (var w in GameObject.Find("FreeTrain_1").GetComponent<FreeTrain>().wagon_tc) w.length = 30;
        Engine.Click("FreeTrain_1"); // 120: too long
        Engine.Click("Button_v2_2");
        Engine.Wait(5);
        Assert.Equal("! No task could be generated.", text("Screen_Messages"));
        Assert.Equal("FreeTrain_2", c.targets[1].name);
    }

    [Fact]
    public void sorting_task_takes_the_mixed_train_and_a_one_type_train_needs_none()
    {
        var c = mission();
        Engine.Click("Button_Random_Task");
        Engine.Click("Button_v2_3");
        Engine.Wait(5);
        // Sorting picks the train with mixed wagon types. Slot 2 is a type 10 target on that same
        // train, with its own array of five wagons.
        Assert.Equal((2, "FreeTrain_2", 10, "FreeTrain_2"), (c.targets[1].type, c.targets[1].name, c.targets[2].type, c.targets[2].name));
        Assert.NotSame(c.targets[1].wagons_tc, c.targets[2].wagons_tc);
        Assert.Equal(5, c.targets[2].wagons_tc.Length);

        Engine.Click("FreeTrain_3");
        Engine.Click("Button_v2_3");
        Engine.Wait(1);
        Assert.Equal("! No need to sort: the wagons are all of one type.", text("Screen_Messages"));
        // FreeTrain_3's wagons are all of one type, so sorting is refused and slot 1 keeps
        // FreeTrain_2.
        Assert.Equal("FreeTrain_2", c.targets[1].name);
    }

    [Fact]
    public void activation_moves_on_refuses_a_short_station_and_keeps_freight_underway()
    {
        var c = mission();
        c.targets[1].completeTime = 10; // the first stop is done
        Engine.Click("Button_Activate");
        // Activation moves past the finished stop to target 2 and updates the path text.
        Assert.Equal((2, "target 2, type 0"), (c.currentTarget, text("PathAnalizer")));
        Assert.Equal("The task is activated.", text("Screen_Messages"));

        c.targets[1] = new Targets(0, 2); // a 40-long station for a 50-long train
        c.messages();
        Engine.Click("Button_Activate");
        Assert.Equal(1, c.currentTarget);
        // The refusal leaves the active target at 1 and appends its message to what messages()
        // showed.
        Assert.EndsWith("! The train is too long for this station.", text("Screen_Messages"));

        c.targets[2] = new Targets(1, 3, 3, 0, 100, null, "FreeTrain_1");
        c.currentTarget = 2;
        Engine.Click("Button_Activate");
        Assert.Equal(2, c.currentTarget);
        // A type 1 target for FreeTrain_1 is active, so activation returns early: currentTarget
        // stays 2 and Panel_Messages stays open.
        Assert.NotNull(GameObject.Find("Panel_Messages")); // returned before anything
    }

    [Fact]
    public void snow_task_takes_the_second_last_slot()
    {
        var c = mission();
        Engine.Click("Button_Snow");
        // The snow task fills slot 3 with type 11 and station -1.
        Assert.Equal((11, -1), (c.targets[3].type, c.targets[3].station));
    }

    [Fact]
    public void no_electricity_icon_blinks_with_the_half_second_phase()
    {
        load("mission_1");
        var id = Shader.PropertyToID("_Color");
        var block = new MaterialPropertyBlock();
        // At 0.02 s a frame, the phase Time.time % 0.5 climbs by 0.02 and wraps about once in
        // these 30 frames (0.6 s). The block icon's colour is red at the phase only; the
        // electricity icon has equal red and green, and no blue.
        for (int i = 0; i < 30; i++)
        {
            Engine.Frame();
            float phase = Time.time % 0.5f;
            GameObject.Find("Icon_Block").GetComponent<Renderer>().GetPropertyBlock(block);
            Assert.Equal((phase, 0f), (block.GetColor(id).r, block.GetColor(id).g));
            GameObject.Find("Icon_Electricity").GetComponent<Renderer>().GetPropertyBlock(block);
            Assert.Equal((phase, phase, 0f), (block.GetColor(id).r, block.GetColor(id).g, block.GetColor(id).b));
        }
    }
}
