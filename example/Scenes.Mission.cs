/*
 * Builds the mission_1 scene in code. It creates named objects with the game's components and a
 * PathAnalizer whose arrays are filled by looping over six stations of four paths each. It then
 * places three free trains, a bot and the player's train, gives the controller five targets, and
 * builds the canvas UI. The names matter because controls.Start looks the UI up by name.
 * free_train writes into pa.occupied, so it must run after those arrays are made.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// A small level. Stations 1 to 6 have four paths of five points each: 0 passenger (type 1),
    /// 1 passenger the other way (type 2), 2 and 3 freight (type 3). Station 2's passenger path is
    /// only 40 long, station 5 has no wire, station 6 is the depot where two free trains stand; the
    /// third stands on station 4's freight path.
    /// </summary>
    static void mission_1()
    {
        obj("Advertisment").AddComponent<Advertisment>();
        obj("ReturnObj").AddComponent<return_in_menu>();
        var canvas = obj("Canvas");
        canvas.AddComponent<LocalizeMain>();
        var c = obj("Controls").AddComponent<controls>();

        var pa = text("PathAnalizer", null).gameObject.AddComponent<PathAnalizer>();
        var points = new List<Vector3>();
        var electricity = new List<float>();
        var border = new List<int>();
        var types = new List<int[]>();
        pa.stations = new int[6][];
        for (int s = 0; s < 6; s++)
        {
            pa.stations[s] = new int[8];
            for (int p = 0; p < 4; p++)
            {
                // The segment length between neighbouring points is 50 on freight paths, 10 on
                // station 2's passenger path (s 1, p 0) and 30 elsewhere. With four segments per
                // path, paths are 200, 40 and 120 long.
                float segment = p >= 2 ? 50 : s == 1 && p == 0 ? 10 : 30;
                // Points are appended in station, path, point order, so a path's first index is
                // the running count and its last is four further on. For example, station index 1,
                // path 0 gets 20 and 24.
                pa.stations[s][p * 2] = points.Count;
                pa.stations[s][p * 2 + 1] = points.Count + 4;
                for (int i = 0; i < 5; i++)
                {
                    // Stations sit 1000 apart on x and paths 10 apart on y. Lengths are measured
                    // only between a path's own points, so the gaps between paths never count.
                    points.Add(new Vector3(s * 1000 + i * segment, p * 10, 0));
                    // s 4 is station 5, the one without wire.
                    electricity.Add(s == 4 ? 0 : 1);
                    // A path's first point is marked +1 on even paths and -1 on odd ones; every
                    // later point gets 0.
                    border.Add(i > 0 ? 0 : p % 2 == 0 ? 1 : -1);
                    types.Add(new[] { p < 2 ? p + 1 : 3 });
                }
            }
        }
        (pa.points, pa.electricity, pa.station_border, pa.station_type) = (points.ToArray(), electricity.ToArray(), border.ToArray(), types.ToArray());
        // Both arrays are as long as points and start all zero, so every point is free and
        // unreserved; free_train below fills occupied.
        pa.occupied = new int[points.Count];
        pa.reserved = new int[points.Count];

        var train = obj("Train").AddComponent<TrainMain>();
        train.length = 50;
        train.station_number_cur = 1;
        var bot = obj("Bot").AddComponent<DummyTrain>();
        // Setting dt is what makes a click on this wagon ask for a bot action in
        // TrainCollisionMain.OnMouseDown.
        wagon("Bot_Wagon", bot.gameObject, 1).dt = bot;
        // Each station has twenty points and each path five. Point 110 is station 6, path index 2;
        // 115 is path index 3 there; 70 is station 4's path index 2.
        c.trains = new[] { free_train(pa, "FreeTrain_1", 110, 1, 1, 2, 2), free_train(pa, "FreeTrain_2", 115, 1, 2, 1, 2, 1), free_train(pa, "FreeTrain_3", 70, 2, 2), bot.gameObject, train.gameObject };
        (c.train, c.pathanalizer, c.level_with_sorting_hill) = (train, pa, true);
        // The two-argument Targets leave path at 0 and train null.
        c.targets = new[] { new Targets(0, 1), new Targets(0, 5), new Targets(0, 3), new Targets(0, 5), new Targets(0, 6) };

        var icon = obj("No_electricity_icon").AddComponent<No_electricity_icon>();
        (icon.color_electricity, icon.color_block) = (new Color(1, 1, 0), new Color(1, 0, 0));
        obj("Icon_Electricity", icon.gameObject).AddComponent<Renderer>();
        obj("Icon_Block", icon.gameObject).AddComponent<Renderer>();

        text("Screen_Messages", canvas).gameObject.AddComponent<ScreenMessages>();
        text("Signal_Arrow", canvas).gameObject.AddComponent<SignalArrow>();
        text("Target_Wagons_Indicator", canvas, "Wagons").gameObject.AddComponent<TargetWagonsIndicator>();
        text("Mission_Progress", canvas, "0%").gameObject.AddComponent<MissionProgress>();
        obj("Fuel_Slider", canvas).AddComponent<Slider>().value = 1;
        button("Banner", canvas, null, "Banner");
        // Recover and Minimap start hidden. controls.Start switches Recover on just long enough to
        // find Recover_Slider with GameObject.Find.
        obj("Recover_Slider", obj("Recover", canvas, false)).AddComponent<Slider>();
        text("Text_Minimap", obj("Minimap", canvas, false), "Minimap");
        button("Button_Messages", canvas, c.messages, "Messages");
        // Restart, menu, target type and the banner get their listeners in controls.Start, so none
        // is passed here.
        button("Button_Restart", canvas, null, "Restart");
        button("Button_To_Menu", canvas, null, "Menu");
        button("Button_Target_Type", canvas, null, "Target type");
        var messages = obj("Panel_Messages", canvas);
        button("Button_Random_Task", messages, c.random_task_selection_window, "Random task");
        button("Button_Activate", messages, c.activate_random_task, "Activate");
        button("Button_Snow", messages, c.generate_snow_clean_task, "Snow");

        // Only the mission's dialog gets the BoxCollider that controls.Start reads.
        dialog(canvas, c.close_dialog_window).AddComponent<BoxCollider>();
        var v2 = obj("Panel_Dialog_v2", canvas, false);
        text("Text_Message_v2", v2);
        // The names Button_v2_1 to 3 and Text_v2_btn1 to 3 are the ones controls.Start looks for.
        // The empty label still creates each Text.
        for (int i = 1; i <= 3; i++) button("Button_v2_" + i, v2, null, "", "Text_v2_btn" + i);
    }

    /// <summary>
    /// Makes a FreeTrain standing at point cur with one wagon per given type, named name_Wagon_1
    /// and so on. FreeTrain_1 gets four wagons of 20, so calculate_train_length gives 80. cur + 1
    /// must be a valid index of pa.occupied.
    /// </summary>
    static GameObject free_train(PathAnalizer pa, string name, int cur, params int[] wagon_types)
    {
        var ft = obj(name).AddComponent<FreeTrain>();
        (ft.cur, ft.Real_wagon_count) = (cur, wagon_types.Length);
        ft.wagon_tc = wagon_types.Select((type, i) => wagon(name + "_Wagon_" + (i + 1), ft.gameObject, type)).ToArray();
        // Each wagon starts with its home train as its current one.
        foreach (var w in ft.wagon_tc) w.ft = w.ftcur = ft;
        for (int p = cur; p < cur + 2; p++) pa.occupied[p] = cur; // stands on two points; its first one serves as its id
        return ft.gameObject;
    }

    /// <summary>
    /// Type 1 wagons are brown and all others blue; set_free_to_defaultcolor restores this colour
    /// later.
    /// </summary>
    static TrainCollisionMain wagon(string name, GameObject parent, int type)
    {
        var go = obj(name, parent);
        go.AddComponent<Renderer>();
        var w = go.AddComponent<TrainCollisionMain>();
        (w.type, w.length, w.default_color) = (type, 20, type == 1 ? new Color(0.5f, 0.3f, 0.1f) : new Color(0.2f, 0.2f, 0.6f));
        return w;
    }
}
