/*
 * Generates random tasks and runs the task-related dialogs and background checks for the level.
 * The passenger, freight and sorting generators are coroutines that sample random stations, paths
 * or trains. A rejected candidate waits one frame before the next draw, so the search is spread
 * over frames. They write new Targets into slots 1 and 2 of the shared targets array, release the
 * old target's path reservation, stop the Check_Target_Pereodicaly coroutine and make slot 1
 * current. Each generator sets its own running flag on entry and clears it on every exit it
 * reaches, so a second start while one runs does nothing. The dialog methods rebuild button
 * listeners on reused panels, and two looping coroutines handle random breakdowns and power or
 * fuel warnings.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

using Newtonsoft.Json;

public partial class controls : MonoBehaviour, IDataPersistence
{
    /// <summary>
    /// Fills target slots with passenger stops at random stations. With number_of_tasks 2 it writes
    /// slots 1 and 2 and activates slot 1. With 1 it rewrites only the slot that is not current and
    /// changes nothing else. last_station holds the 1-based station to avoid on the next draw.
    /// </summary>
    public IEnumerator generate_random_passenger_task(int number_of_tasks, int last_station)
    {
        if (generate_random_passenger_task_running)
        {
            yield break;
        }

        // The running flag is not yet set here, so this early exit has nothing to reset.
        if (!train.allow_door_open) {
            ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_use_passenger"], 1, 5.0f, true);
            yield break;
        }

        generate_random_passenger_task_running = true;
        Targets old_target = targets[currentTarget]; // цель, чей путь может быть зарезервирован

        yield return null;

        for (int i = 0; i < number_of_tasks; i++)
        {
            bool task_not_generated = true;
            int target_num = i + 1;
            // For one task the slot that is not current is replaced, avoiding the other slot's
            // station. For example, with currentTarget 1 the draw writes slot 2 and must differ
            // from targets[1].station. Otherwise it writes slot 1 and must differ from
            // targets[2].station.
            if (number_of_tasks == 1)
            {
                last_station = targets[2].station;
                if (currentTarget == 1)
                {
                    target_num = 2;
                    last_station = targets[1].station;
                }
            }
            // count caps the draws for one task across all rejection reasons, so an impossible
            // layout ends with a message instead of looping forever.
            int count = 0;
            while (task_not_generated)
            {
                // The 200th pass aborts, so at most 199 candidates are tried. In a two-task run, a
                // slot already written earlier in this run keeps its new value, but nothing is
                // activated.
                if (++count > 199)
                {
                    if (messagesPanel.activeSelf)
                    {
                        messages();
                    }
                    ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["task_is_not_generated"], 1, 5.0f, true);
                    generate_random_passenger_task_running = false;
                    yield break;
                }

                // Random.Range with int arguments excludes the max, so any station index can be
                // drawn.
                int stationnum = UnityEngine.Random.Range(0, pathanalizer.stations.Length);
                // The path index becomes an even number, and it is later doubled to index the
                // station's point list. Example: a station array of length 8 gives Range(0, 3), so
                // 0, 1 or 2. A 1 drops to 0, so the candidate point is element 0 or element 4.
                int pathnum = UnityEngine.Random.Range(0, pathanalizer.stations[stationnum].Length / 2 - 1);

                //Доп. проверка, что бы был выбран только противоположный путь
                if (pathnum % 2 == 1)
                {
                    pathnum--;
                }

                int stationpointnum = pathanalizer.stations[stationnum][pathnum * 2];

                // Electric trains only accept stations whose chosen point has electricity of at
                // least 0.5.
                if (train.is_electric && pathanalizer.get_current_point_electricity(stationpointnum) < 0.5f)
                {
                    yield return null;
                    continue;
                }

                // Station numbers are stored 1-based, so stationnum + 1 is compared with the
                // previously chosen station and with the train's current station.
                if (stationnum + 1 == last_station || stationnum + 1 == train.station_number_cur)
                {
                    yield return null;
                    continue;
                }

                // The chosen point must have a station border value of 1 or -1, and its first
                // station type entry must be 1 or 2. Any other combination is rejected.
                if (Mathf.Abs(pathanalizer.station_border[stationpointnum]) == 1)
                {
                    if (pathanalizer.station_type[stationpointnum][0] == 1 || pathanalizer.station_type[stationpointnum][0] == 2)
                    {
                        // The station path must be more than 2 units longer than the train. For
                        // example, a 40-unit train needs a path longer than 42.
                        if (pathanalizer.calculate_station_legth(stationnum, pathnum) > train.length + 2.0f)
                        {
                            // The new target is built with type 0 and the 1-based station number.
                            // Any wagon arrays on it are then cleared so it carries no wagon list.
                            targets[target_num] = new Targets(0, stationnum + 1);

                            if (targets[target_num].wagons_tc != null)
                            {
                                targets[target_num].wagons_tc = null;
                                targets[target_num].wagons_tc_full = null;
                            }

                            // Updating last_station makes the second task of a two-task run go to
                            // a different station than the first.
                            last_station = stationnum + 1;
                            task_not_generated = false;
                        }
                        else
                        {
                            yield return null;
                            continue;
                        }
                    }
                    else
                    {
                        yield return null;
                        continue;
                    }
                }
                else
                {
                    yield return null;
                    continue;
                }

                // Success also waits a frame, so each draw, accepted or not, costs one frame.
                yield return null;
            }
        }


        // Only a two-task run replaces the active target. A one-task run leaves the current
        // target, its reservation and the periodic check untouched.
        if (number_of_tasks == 2)
        {
            // The old target's path reservation is released through the target saved before the
            // new ones were written.
            if (target_path_reserved)
            {
                pathanalizer.dereserve_station_path(old_target.station, old_target.path, last_train_id);
                target_path_reserved = false;
            }

            // Stopping by name only affects a Check_Target_Pereodicaly coroutine started with the
            // string overload. Its running flag is cleared here so it can be started again later.
            StopCoroutine("Check_Target_Pereodicaly");
            check_target_pereodicaly_running = false;

            yield return null;

            // Slot 1 becomes current. The on-screen arrow is cleared, and the target display is
            // refreshed for that slot's type.
            currentTarget = 1;
            pathanalizer.displaytarget_by_num_queue(targets[currentTarget].type, currentTarget);
            signal_arrow_on_screen.Set_Train_to_Display(null);

            ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["task_is_generated"], 0, 5.0f, true);

            yield return null;
            messages();
        }

        generate_random_passenger_task_running = false;
    }

    /// <summary>
    /// Puts a type 11 target with station -1 into the second-to-last slot of targets, replacing
    /// whatever was there.
    /// </summary>
    public void generate_snow_clean_task()
    {
        targets[targets.Length - 2] = new Targets(11, -1);
    }

    /// <summary>
    /// Counts how often the wagon type changes between neighbouring wagons of freetrain_temp.
    /// Example: types A, A, B, B, A give 2 changes. It reads wagon_tc[0] unconditionally, so
    /// freetrain_temp must be set and have at least one wagon.
    /// </summary>
    private int calculate_num_of_type_changes()
    {
        int lastWagType = freetrain_temp.wagon_tc[0].type;
        int cnt = 0;
        for (int i = 1; i < freetrain_temp.Real_wagon_count; i++)
        {
            if (lastWagType != freetrain_temp.wagon_tc[i].type)
            {
                lastWagType = freetrain_temp.wagon_tc[i].type;
                cnt++;
            }
        }
        return cnt;
    }

    private void generate_random_sorting_task_for_current_freetrain()
    {
        // The coroutine is started by name and the three-button dialog is closed at once. The
        // coroutine's own running flag guards against repeated clicks.
        StartCoroutine("generate_random_sorting_task");
        close_dialog_window_v2();
    }

    /// <summary>
    /// Builds a sorting task. Slot 1 gets a type 2 target for the wagon group and slot 2 a type 10
    /// target, each with its own copy of the wagon list. The train is either freetrain_temp as
    /// preselected by the caller or a random active FreeTrain that is mixed enough to need sorting.
    /// </summary>
    public IEnumerator generate_random_sorting_task()
    {
        if (generate_random_sorting_task_running)
        {
            yield break;
        }
        generate_random_sorting_task_running = true;
        // The previous slot 1 wagons are reset to their default colour before slot 1 is replaced.
        // Both arrays refer to the same wagons.
        if (targets[1].wagons_tc_full != null)
        {
            for (int i = 0; i < targets[1].wagons_tc_full.Length; ++i)
            {
                targets[1].wagons_tc[i].set_free_to_defaultcolor();
            }
        }
        bool preselected_freetrain = false;
        if (freetrain_temp != null)
        {
            preselected_freetrain = true;
            // A preselected train whose wagons are all one type needs no sorting, so the run ends
            // with a message.
            if (calculate_num_of_type_changes() == 0)
            {
                ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_no_need_sort"], 1, 5.0f, true);
                generate_random_sorting_task_running = false;
                yield break;
            }
        }
        else
        {
            int trainnum = -1;
            int count = 0;
            // porog is the minimum mixing. A train qualifies only with strictly more type changes
            // than porog, so 4 or more at first.
            int porog = 3;
            bool freetrain_not_selected = true;
            while (freetrain_not_selected)
            {
                trainnum = UnityEngine.Random.Range(0, trains.Length - 1);

                //проверка на поезд и его состояние включен/выключен
                GameObject this_train = trains[trainnum];
                // Only objects whose name contains FreeTrain are considered, and disabled ones are
                // skipped.
                if (this_train.name.Contains("FreeTrain"))
                {
                    freetrain_temp = this_train.GetComponent<FreeTrain>();
                    if (!freetrain_temp.isActiveAndEnabled)
                    {
                        yield return null;
                        continue;
                    }

                    if (calculate_num_of_type_changes() > porog)
                    {
                        freetrain_not_selected = false;
                        break;
                    }
                }

                yield return null;
                // After 50 counted attempts the bar drops to porog 1, so 2 changes are enough.
                // After 100, freetrain_temp is cleared and the run gives up with a message.
                if (++count > 50)
                {
                    porog = 1;
                    if (count > 100)
                    {
                        freetrain_temp = null;
                        ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["task_is_not_generated"], 1, 5.0f, true);
                        generate_random_sorting_task_running = false;
                        yield break;
                    }
                }
            }
        }
        yield return null;

        string target_string = "";
        bool check_if_wagons_from_the_same_freetrain = true;
        // The wagons count as one group only if every wagon's ft equals its ftcur. The first
        // mismatch ends the check.
        for (int k = 0; k < freetrain_temp.Real_wagon_count; k++)
        {
            if (freetrain_temp.wagon_tc[k].ft != freetrain_temp.wagon_tc[k].ftcur)
            {
                check_if_wagons_from_the_same_freetrain = false;
                break;
            }
        }

        if (!check_if_wagons_from_the_same_freetrain)
        {
            // For a mixed group, the label is a space-separated list of ft names. A name is
            // skipped if target_string already contains it as a substring.
            for (int k = 0; k < freetrain_temp.Real_wagon_count; k++)
            {
                if (!target_string.Contains(freetrain_temp.wagon_tc[k].ft.name))
                {
                    target_string = target_string + " " + freetrain_temp.wagon_tc[k].ft.name;
                }
            }
        }

        yield return null;

        Targets old_target = targets[currentTarget]; // цель, чей путь может быть зарезервирован
        // A single-origin group is linked by its GameObject and name. A mixed group gets no object
        // and uses the joined name list.
        if (check_if_wagons_from_the_same_freetrain)
            targets[1] = new Targets(2, -1, -1, 0, 100.0f, freetrain_temp.gameObject, freetrain_temp.gameObject.name);
        else
            targets[1] = new Targets(2, -1, -1, 0, 100.0f, null, target_string);

        // Copies only the first Real_wagon_count references from wagon_tc. The wagons themselves
        // are shared, and wagons_tc_full points at the same array as wagons_tc.
        targets[1].wagons_tc = new TrainCollisionMain[freetrain_temp.Real_wagon_count];
        Array.Copy(freetrain_temp.wagon_tc, targets[1].wagons_tc, freetrain_temp.Real_wagon_count);

        targets[1].wagons_tc_full = targets[1].wagons_tc;


        yield return null;

        // Slot 2 gets a separate array holding the same wagon references, so changing one slot's
        // array does not reorder the other's.
        targets[2] = new Targets(10, -1, -1, 0, 100.0f, null, freetrain_temp.name); //Задача сортировки
        targets[2].wagons_tc = new TrainCollisionMain[freetrain_temp.Real_wagon_count];
        Array.Copy(freetrain_temp.wagon_tc, targets[2].wagons_tc, freetrain_temp.Real_wagon_count);

        targets[2].wagons_tc_full = targets[2].wagons_tc;

        yield return null;

        // old_target was captured before slot 1 was overwritten, so the reservation released is
        // the one made for the previously current target.
        if (target_path_reserved)
        {
            pathanalizer.dereserve_station_path(old_target.station, old_target.path, last_train_id);
            target_path_reserved = false;
        }

        StopCoroutine("Check_Target_Pereodicaly");
        check_target_pereodicaly_running = false;

        currentTarget = 1;
        pathanalizer.displaytarget_by_num_queue(targets[currentTarget].type, currentTarget);

        // The freight-train target setup runs only after slot 1 is current and displayed.
        set_target_to_freetrain();

        ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["task_is_generated"], 0, 5.0f, true);

        yield return null;
        target_wagons_indicator.Hide();
        // A preselected train came from the minimap flow, so the minimap is dismissed. A random
        // pick calls messages() instead.
        if (preselected_freetrain)
        {
            minimap(false, false);
        }
        else
        {
            messages();
        }

        // Clearing freetrain_temp makes the next generation pick a train at random unless a caller
        // preselects one again.
        freetrain_temp = null;
        generate_random_sorting_task_running = false;
    }

    private void generate_random_task_for_current_freetrain()
    {
        // The freight coroutine is started by name, and the three-button dialog is closed
        // immediately.
        StartCoroutine("generate_random_task");
        close_dialog_window_v2();
    }

    //Метод для рандомного назначения задачи перевозки грузов
    public IEnumerator generate_random_task()
    {
        // The freight generator picks a FreeTrain, or uses freetrain_temp if preselected. It then
        // searches up to 99 random station paths of type 3 that have a free stretch as long as
        // that train. The train becomes slot 1 (type 2), and the destination becomes slot 2 (type
        // 1) with the station, path and free range. A preselected train that finds no station ends
        // the run with a message. A random train that finds none is replaced by another draw.
        if (generate_random_task_running)
        {
            yield break;
        }
        generate_random_task_running = true;
        if (targets[1].wagons_tc_full != null)
        {
            for (int i = 0; i < targets[1].wagons_tc_full.Length; ++i)
            {
                targets[1].wagons_tc[i].set_free_to_defaultcolor();
            }
        }
        bool preselected_freetrain = false;
        bool generation_is_failed = false;
        if (freetrain_temp != null)
        {
            preselected_freetrain = true;
        }
        int stationnum = -1;
        int pathnum = -1;
        int trainnum = -1;
        // start and end are overwritten by the out parameters of the free-path check. These
        // defaults only matter if that check never ran.
        int start = 0;
        int end = 100;
        bool task_not_generated = true;
        while (task_not_generated) //проверяем, что путь свободен
        {
            trainnum = UnityEngine.Random.Range(0, trains.Length - 1);

            //проверка на поезд и его состояние включен/выключен
            if (trains[trainnum].name.Contains("FreeTrain") || preselected_freetrain)
            {
                if (!preselected_freetrain)
                {
                    freetrain_temp = trains[trainnum].GetComponent<FreeTrain>();
                    if (!freetrain_temp.isActiveAndEnabled)
                    {
                        yield return null;
                        continue;
                    }

                    // For electric play, the free train's current point must have electricity of
                    // at least 0.5.
                    if (train.is_electric && pathanalizer.get_current_point_electricity(freetrain_temp.cur) < 0.5f)
                    {
                        yield return null;
                        continue;
                    }
                }

                // The train length is measured once per chosen train. It is the length the
                // free-path check must fit on the destination path.
                float length = freetrain_temp.calculate_train_length(); //Длина выбранного поезда, последнего присоединенного

                int count = 0;

                bool station_not_found = true;
                while (station_not_found)
                {
                    // After 99 station draws the inner search stops. With a preselected train this
                    // marks the run as failed. Otherwise the outer loop draws another train.
                    if (++count > 99)
                    {
                        if (preselected_freetrain)
                        {
                            generation_is_failed = true;
                            break;
                        }
                        else
                        {
                            break;
                        }
                    }

                    stationnum = UnityEngine.Random.Range(0, pathanalizer.stations.Length);
                    pathnum = UnityEngine.Random.Range(0, pathanalizer.stations[stationnum].Length / 2 - 1);

                    //Доп. проверка, что бы был выбран только противоположный путь
                    if (pathnum % 2 == 1)
                    {
                        pathnum--;
                    }

                    int stationpointnum = pathanalizer.stations[stationnum][pathnum * 2];

                    if (train.is_electric && pathanalizer.get_current_point_electricity(stationpointnum) < 0.5f)
                    {
                        yield return null;
                        continue;
                    }

                    if (Mathf.Abs(pathanalizer.station_border[stationpointnum]) == 1)
                    {
                        // Only points whose first station type entry is 3 can be freight
                        // destinations.
                        if (pathanalizer.station_type[stationpointnum][0] == 3)
                        {
                            // On success, start and end hold the free stretch found on that path
                            // and end both loops.
                            if (pathanalizer.check_path_is_free_between_two_points_and_return_params(length, stationnum, pathnum, out start, out end)) //проверяем свободен ли противоположный путь станции от точки входа грузовиков здесь до точки с которой начинается станция со стороны грузовиков
                            {
                                task_not_generated = false;
                                station_not_found = false;
                            }
                            else
                            {
                                yield return null;
                                continue;
                            }
                        }
                        else
                        {
                            yield return null;
                            continue;
                        }
                    }
                    else
                    {
                        yield return null;
                        continue;
                    }
                }
            }
            else
            {
                yield return null;
                continue;
            }

            yield return null;
            // The failure path clears freetrain_temp, dismisses the minimap for a preselected
            // train, resets the target display and releases the running flag.
            if (generation_is_failed)
            {
                freetrain_temp = null;
                if (preselected_freetrain)
                {
                    minimap(false, false);
                }
                ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["task_is_not_generated"], 1, 5.0f, true);
                pathanalizer.displaytarget_by_num_queue(type: -1);
                generate_random_task_running = false;
                yield break;
            }
        }

        // The station and path indices become 1-based here, matching how Targets stores them. For
        // example, station index 4 and path index 2 become 5 and 3.
        stationnum++; pathnum++;

        string target_string = "";
        bool check_if_wagons_from_the_same_freetrain = true;
        for (int i = 0; i < freetrain_temp.Real_wagon_count; i++)
        {
            if (freetrain_temp.wagon_tc[i].ft != freetrain_temp.wagon_tc[i].ftcur)
            {
                check_if_wagons_from_the_same_freetrain = false;
                break;
            }
        }
        if (!check_if_wagons_from_the_same_freetrain)
        {
            for (int i = 0; i < freetrain_temp.Real_wagon_count; i++)
            {
                if (!target_string.Contains(freetrain_temp.wagon_tc[i].ft.name))
                {
                    target_string = target_string + " " + freetrain_temp.wagon_tc[i].ft.name;
                }
            }
        }

        yield return null;

        Targets old_target = targets[currentTarget]; // цель, чей путь может быть зарезервирован
        if (check_if_wagons_from_the_same_freetrain)
            targets[1] = new Targets(2, -1, -1, 0, 100.0f, freetrain_temp.gameObject, freetrain_temp.gameObject.name);
        else
            targets[1] = new Targets(2, -1, -1, 0, 100.0f, null, target_string);

        targets[1].wagons_tc = new TrainCollisionMain[freetrain_temp.Real_wagon_count];
        Array.Copy(freetrain_temp.wagon_tc, targets[1].wagons_tc, freetrain_temp.Real_wagon_count);

        targets[1].wagons_tc_full = targets[1].wagons_tc;

        // Slot 2 is the destination. It is labelled like slot 1, by the train object or by the
        // joined origin names.
        if (check_if_wagons_from_the_same_freetrain)
            targets[2] = new Targets(1, stationnum, pathnum, start, end, freetrain_temp.gameObject, freetrain_temp.gameObject.name);
        else
            targets[2] = new Targets(1, stationnum, pathnum, start, end, null, target_string);

        // Unlike the sorting task, both slots share one wagon array, so a change through either
        // slot is seen by the other.
        targets[2].wagons_tc = targets[1].wagons_tc;
        targets[2].wagons_tc_full = targets[1].wagons_tc;

        if (target_path_reserved)
        {
            pathanalizer.dereserve_station_path(old_target.station, old_target.path, last_train_id);
            target_path_reserved = false;
        }

        StopCoroutine("Check_Target_Pereodicaly");
        check_target_pereodicaly_running = false;

        currentTarget = 1;
        pathanalizer.displaytarget_by_num_queue(targets[currentTarget].type, currentTarget);

        set_target_to_freetrain();

        ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["task_is_generated"], 0, 5.0f, true);

        yield return null;
        target_wagons_indicator.Hide();
        if (preselected_freetrain)
        {
            minimap(false, false);
        }
        else
        {
            messages();
        }

        freetrain_temp = null;
        generate_random_task_running = false;
    }

    //Метод активации случайной задачи.
    public void activate_random_task()
    {
        // Reactivates the stored random task. A current slot 2 with a nonzero type stops here
        // unchanged. Otherwise the reservation is released and the periodic check stopped before
        // any further test. As a result, a later rejection such as a train that is too long still
        // leaves those two stopped.
        if (currentTarget == 2 && targets[currentTarget].type != 0)
        {
            return; //Задачу перевозки грузов нельзя отменить. 
        }

        if (target_path_reserved)
        {
            pathanalizer.dereserve_station_path(targets[currentTarget].station, targets[currentTarget].path, last_train_id);
            target_path_reserved = false;
        }

        StopCoroutine("Check_Target_Pereodicaly");
        check_target_pereodicaly_running = false;

        currentTarget = 1;

        // Type 0 slots are the passenger stops. They are only activated when the train allows its
        // doors to open.
        if (targets[currentTarget].type == 0)
        {
            if (train.allow_door_open)
            {
                // If slot 1 has a completeTime of 0 or more, activation moves on to slot 2.
                if (targets[currentTarget].completeTime >= 0)
                {
                    currentTarget = 2;
                }

                // The stored station is 1-based, hence the -1, and the length of path 0 is used.
                // The same 2-unit margin as in generation applies. The return skips the final
                // messages() call.
                if (train.length + 2 > pathanalizer.calculate_station_legth(targets[currentTarget].station - 1, 0))
                {
                    ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_too_long"], 1, 5.0f, true);
                    return;
                }

                signal_arrow_on_screen.Set_Train_to_Display(null);
                pathanalizer.displaytarget_by_num_queue(targets[currentTarget].type, currentTarget);
                ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["task_is_activated"], 0, 5.0f, true);
            }
        }
        else
        {
            pathanalizer.displaytarget_by_num_queue(targets[currentTarget].type, currentTarget);

            set_target_to_freetrain();

            ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["task_is_activated"], 0, 5.0f, true);
        }

        // Reached after activation, and also when doors are not allowed and nothing was activated.
        messages();
    }

    //----------Окна диалогов------------
    //Метод при выборе перейти на следующий уровень
    private void dialog_next_mission_pressed()
    {
        // Stores the current scene name on returnobj and keeps that object alive across the load,
        // so the menu scene can read which mission was left.
        returnobj.GetComponent<return_in_menu>().scene_name = SceneManager.GetActiveScene().name;
        DontDestroyOnLoad(returnobj);
        SceneManager.LoadScene("main_menu");
    }

    //Метод при выходе в главное меню
    private void dialog_exit_to_menu_pressed()
    {
        SceneManager.LoadScene("main_menu");
    }

    //Метод назначения событий для кнопок диалогового окна
    public void dialog_window(string text, string button1_text, string button2_text, UnityAction btn1_event, UnityAction btn2_event, bool close_button, bool single_button)
    {
        // Shows the shared one- or two-button dialog. It calls messages() when the messages panel
        // is active and closes an open minimap before showing.
        if (messagesPanel.activeSelf)
        {
            messages();
        }
        if (minimap_enabled)
        {
            minimap(false, false);
        }

        // Button labels are rewritten only when the main text differs from what is shown. A repeat
        // call with the same text keeps the earlier labels.
        if (dialog_text.text != text)
        {
            dialog_text.text = text;
            dialog_btn1_text.text = button1_text;
            dialog_btn2_text.text = button2_text;
        }

        // With a single button, button 1 is centred at x 0 and button 2 hidden. Otherwise button 1
        // moves to x -232 beside button 2.
        Vector3 pos = dialog_btn1_rect.localPosition;
        if (single_button)
        {
            dialog_btn2.gameObject.SetActive(false);
            pos.x = 0;
            dialog_btn1_rect.localPosition = pos;
        }
        else
        {
            dialog_btn2.gameObject.SetActive(true);
            pos.x = -232.0f;
            dialog_btn1_rect.localPosition = pos;
        }

        // Clearing listeners first keeps handlers from earlier dialogs from stacking on the reused
        // buttons.
        dialog_btn1.onClick.RemoveAllListeners();
        dialog_btn2.onClick.RemoveAllListeners();
        dialog_btn1.onClick.AddListener(btn1_event);
        dialog_btn2.onClick.AddListener(btn2_event);

        if (close_button)
        {
            dialog_btn_close.gameObject.SetActive(true);
        }
        else
        {
            dialog_btn_close.gameObject.SetActive(false);
        }

        // Visibility, opacity, raycast blocking, the box collider and interactivity are all
        // switched on. close_dialog_window reverses the same set.
        dialog_panel.SetActive(true); //Наконец активируем диалоговое окно
        dialog_interface.alpha = 1f;
        dialog_interface.blocksRaycasts = true;
        dialog_interface_box_collider.enabled = true;
        dialog_interface.interactable = true;
    }

    private void dialog_window_v2(string text, string button1_text, string button2_text, string button3_text, UnityAction btn1_event, UnityAction btn2_event, UnityAction btn3_event)
    {
        // As in dialog_window, the labels change only together with a new text.
        if (dialog_v2_text.text != text)
        {
            dialog_v2_text.text = text;
            dialog_v2_btn1_text.text = button1_text;
            dialog_v2_btn2_text.text = button2_text;
            dialog_v2_btn3_text.text = button3_text;
        }

        dialog_v2_btn1.onClick.RemoveAllListeners();
        dialog_v2_btn2.onClick.RemoveAllListeners();
        dialog_v2_btn3.onClick.RemoveAllListeners();

        // A null action leaves its button visible but not interactable, which is how unavailable
        // task types are shown.
        if (btn1_event != null)
        {
            dialog_v2_btn1.onClick.AddListener(btn1_event);
            dialog_v2_btn1.interactable = true;
        }
        else
        {
            dialog_v2_btn1.interactable = false;
        }
        if (btn2_event != null)
        {
            dialog_v2_btn2.onClick.AddListener(btn2_event);
            dialog_v2_btn2.interactable = true;
        }
        else
        {
            dialog_v2_btn2.interactable = false;
        }
        if (btn3_event != null)
        {
            dialog_v2_btn3.onClick.AddListener(btn3_event);
            dialog_v2_btn3.interactable = true;
        }
        else
        {
            dialog_v2_btn3.interactable = false;
        }

        dialog_panel_v2.SetActive(true); //Наконец активируем диалоговое окно
    }

    public void ResetFreetrainSelection()
    {
        freetrain_temp = null;
    }

    public bool BannerStatus()
    {
        return banner.gameObject.activeSelf;
    }

    public void BannerEnable(bool enable)
    {
        banner.gameObject.SetActive(enable);
    }

    private void BannerAction()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.puzzleapp");
    }

    public void ErrorWindow(string text)
    {
        // A single centred button that closes the dialog. The second action is null, and no close
        // button is shown.
        dialog_window(text, LocalDictionary.dictionary["okay"], "", close_dialog_window, null, false, true);
    }

    public void random_task_selection_window()
    {
        // Without a preselected train, passenger and freight are offered, and sorting is only
        // enabled on levels with a sorting hill. With a preselected train, passenger is disabled.
        // Without a hill the freight task starts directly, with no dialog.
        if (freetrain_temp == null)
        {
            if (level_with_sorting_hill)
            {
                dialog_window_v2(LocalDictionary.dictionary["target_type_question"], LocalDictionary.dictionary["target_passenger"], LocalDictionary.dictionary["target_freight"], LocalDictionary.dictionary["target_sort"],
                generate_random_passenger_task_run, generate_random_task_for_current_freetrain, generate_random_sorting_task_for_current_freetrain);
            }
            else
            {
                dialog_window_v2(LocalDictionary.dictionary["target_type_question"], LocalDictionary.dictionary["target_passenger"], LocalDictionary.dictionary["target_freight"], LocalDictionary.dictionary["target_sort"], 
                    generate_random_passenger_task_run, generate_random_task_for_current_freetrain, null);
            }
            
        }
        else
        {
            if (!level_with_sorting_hill)
            {
                generate_random_task_for_current_freetrain();
            }
            else
            {
                dialog_window_v2(LocalDictionary.dictionary["target_type_question"], LocalDictionary.dictionary["target_passenger"], LocalDictionary.dictionary["target_freight"], LocalDictionary.dictionary["target_sort"], 
                        null, generate_random_task_for_current_freetrain, generate_random_sorting_task_for_current_freetrain);
            }
        }
        
    }

    //Окно Миссия окончена
    private void mission_complete_window()
    {
        // Setting timeMult and the engine force multiplier to 0 is how the end windows halt play.
        // The fail windows do the same.
        timeMult = 0;
        train.engine_force_mult = 0;
        // The mission number comes from the scene name with mission_ removed; for example,
        // mission_7 gives 7. The saved value only ever increases, so replaying an earlier mission
        // does not lower it.
        int curMission = int.Parse(SceneManager.GetActiveScene().name.Replace("mission_", ""));
        int saveMission = PlayerPrefs.GetInt("MissionComplete");
        if (curMission > saveMission)
        {
            PlayerPrefs.SetInt("MissionComplete", curMission);
        }

        InvokeSaveUserPrefs();
        InvokeSavePointsPref();
        missionProgress.Complete();
        dialog_window(LocalDictionary.dictionary["mission_done"], LocalDictionary.dictionary["restart"], LocalDictionary.dictionary["next_mission"], quick_restart, dialog_next_mission_pressed, false, false);

        // The interstitial is shown only after missions above 3, and only when an Advertisment.AD
        // instance exists.
        if (curMission > 3 && Advertisment.AD)
        {
            Advertisment.AD.ShowInterstitial();
        }
    }

    //Окно спрашивает что делать с ботом - остановить или дать задний ход
    private void select_bot_action_type_window()
    {
        // Two-choice window with a close button, so the player can dismiss it without picking an
        // action.
        dialog_window(LocalDictionary.dictionary["ask_bot"], LocalDictionary.dictionary["ask_stop"], LocalDictionary.dictionary["ask_go_back"], set_dummy_to_stop, set_dummy_to_reverse, true, false);
    }

    //Установить состояние бота по прибытию на место в режим ожидания
    private void set_dummy_to_stop()
    {
        clicked_wagon.dt.ask_stop_action();
        close_dialog_window();
    }

    //Установить состояние бота по прибытию на место задний ход
    private void set_dummy_to_reverse()
    {
        clicked_wagon.dt.ask_reverse_action();
        close_dialog_window();
    }

    //Окно выбора задачи перевозки пассажиров или просто покататься 
    private void select_target_type_window()
    {
        // Engine force is zeroed while the player picks a task type.
        train.engine_force_mult = 0;
        dialog_window(LocalDictionary.dictionary["target_type_question"], LocalDictionary.dictionary["target_passenger"], LocalDictionary.dictionary["target_freight"], set_target_to_passenger, set_target_to_freight, false, false);
    }

    //Назначает цели игровой задачи (по классам: Targets) перевезти пассажиров из точек к станциям.
    private void set_target_to_passenger()
    {
        // Releases any reserved path, stops the periodic target check and sets currentTarget to
        // -10, so neither generated slot stays current. It then points the on-screen arrow at the
        // player's train and closes the dialog by hand.
        if (target_path_reserved)
        {
            pathanalizer.dereserve_station_path(targets[currentTarget].station, targets[currentTarget].path, last_train_id);
            target_path_reserved = false;
        }

        StopCoroutine("Check_Target_Pereodicaly");
        check_target_pereodicaly_running = false;

        currentTarget = -10;

        signal_arrow_on_screen.Set_Train_to_Display(train.gameObject);
        pathanalizer.displaytarget_by_num_queue();
        
        dialog_panel.SetActive(false);
        dialog_interface.alpha = 0f;
        dialog_interface.blocksRaycasts = false;
        dialog_interface_box_collider.enabled = false;
        dialog_interface.interactable = false;
        
        ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_freehuntpass"], 0, 5.0f, true);
    }

    private void set_target_to_freight()
    {
        dialog_panel.SetActive(false);
        dialog_interface.alpha = 0f;
        dialog_interface.blocksRaycasts = false;
        dialog_interface_box_collider.enabled = false;
        dialog_interface.interactable = false;
    }

    //Окно перезагрузки сцены.
    private void restart_window()
    {
        train.engine_force_mult = 0;
        // Cancel closes the dialog but does not restore the engine force multiplier zeroed above.
        dialog_window(LocalDictionary.dictionary["restart_question"], LocalDictionary.dictionary["okay"], LocalDictionary.dictionary["cancel"], quick_restart, close_dialog_window, false, false);
    }

    public void switch_train_fail_window(int show_mission)
    {
        // Every character 9 in the localized text is replaced by the mission number. Both buttons
        // just close the dialog.
        dialog_window(LocalDictionary.dictionary["locomotive_mission_pass"].Replace("9", show_mission.ToString()), LocalDictionary.dictionary["okay"], LocalDictionary.dictionary["cancel"], close_dialog_window, close_dialog_window, false, true);
    }

    //Окно выхода в главное меню.
    private void exit_to_menu_question_window()
    {
        dialog_window(LocalDictionary.dictionary["to_menu_question"], LocalDictionary.dictionary["okay"], LocalDictionary.dictionary["cancel"], dialog_exit_to_menu_pressed, close_dialog_window, false, false);
    }

    //Окно провала миссии  
    private void mission_fail_window()
    {
        timeMult = 0;
        train.engine_force_mult = 0;

        // Prefs are saved directly here, while the completion window goes through
        // InvokeSaveUserPrefs.
        SaveUserPrefs();

        dialog_window(LocalDictionary.dictionary["mission_fail"], LocalDictionary.dictionary["restart"], LocalDictionary.dictionary["exit_to_menu"], quick_restart, dialog_exit_to_menu_pressed, false, false);
    }
    //Окно провала миссии из за аварии 
    private void mission_fail_by_accidend_window()
    {
        timeMult = 0;
        train.engine_force_mult = 0;

        SaveUserPrefs();

        dialog_window(LocalDictionary.dictionary["mission_fail_accident"], LocalDictionary.dictionary["restart"], LocalDictionary.dictionary["exit_to_menu"], quick_restart, dialog_exit_to_menu_pressed, false, false);
    }

    //Закрывает окно
    public void close_dialog_window()
    {
        // Hides the shared dialog and disables its input so clicks pass through again.
        dialog_panel.SetActive(false);
        dialog_interface.alpha = 0f;
        dialog_interface.blocksRaycasts = false;
        dialog_interface_box_collider.enabled = false;
        dialog_interface.interactable = false;
    }

    private void close_dialog_window_v2()
    {
        dialog_panel_v2.SetActive(false);
    }

    public void recover_slider_control_hide_invoke()
    {
        // Hides the recover slider one second later, through Invoke by method name.
        Invoke("recover_slider_control_hide", 1.0f);        
    }

    public void recover_slider_control_hide()
    {
        recover_slider_control(0f, false);
    }

    public void recover_slider_control(float value, bool active)
    {
        // The parent is toggled only when its state differs, and the slider value is written only
        // when it is shown.
        if (recover_parent.activeSelf != active)
            recover_parent.SetActive(active);
        if (active)
            recover_slider.value = value;
    }

    /// <summary>
    /// Runs while train_breakdown is true, checking once per delay_5sec wait. The running flag
    /// keeps a second start from creating a parallel loop.
    /// </summary>
    public IEnumerator Breakdown_Coroutine()
    {
        if (breakdown_coroutine_running)
        {
            yield break;
        }

        breakdown_coroutine_running = true;

        while (train_breakdown)
        {
            if (train.resource < 0.95f && train.speed > 5.0f)
            {
                // A breakdown needs resource below 0.95 and speed above 5. The chance per check is
                // then (1 - resource) / 8; for example, resource 0.5 gives 0.5 / 8, about 6
                // percent. The help message is shown only once.
                if (UnityEngine.Random.Range(-7.0f, 1.0f) > train.resource)
                {
                    train.BrakedownTrain();
                    if (!breakdown_help_showed)
                    {
                        ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_breakdownhelp"], 0, 5.0f, true);
                        breakdown_help_showed = true;
                    }
                }
            }

            yield return delay_5sec;
        }

        breakdown_coroutine_running = false;
    }

    IEnumerator train_power_check_coroutine()
    {
        // Waits once before the first check, then loops forever until the component stops it.
        yield return fuel_check_delay;

        while (true)
        {
            if (train.is_electric)
            {
                // An electric train warns when power is under half, the engine is pushing, and
                // there is no external force. The warning repeats at most every 30 timer units.
                if (train.power_mult < 0.5f && train.engine_force_cur > 0.01f && Mathf.Abs(train.engine_force_ext) < 0.005f && timer > (lastmessagetime + 30.0f))
                {
                    ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_noelectricity"], 1, 3.0f, true);
                    lastmessagetime = timer;
                }
            }
            else
            {
                // One shared lastmessagetime paces both fuel warnings. An empty tank warns every
                // 20 units and low fuel every 120, so an empty warning can follow a low one 20
                // units later.
                if (fuel_slider.value < 0.2f)
                {
                    if (fuel_slider.value < 0.0001f)
                    {
                        if (timer > (lastmessagetime + 20.0f))
                        {
                            ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_nofuel"], 1, 3.0f, true);
                            lastmessagetime = timer;
                        }
                    }
                    else
                    {
                        if (timer > (lastmessagetime + 120.0f))
                        {
                            ScreenMessages.SM.AddScreenMessage(LocalDictionary.dictionary["message_lowfuel"], 1, 5.0f, true);
                            lastmessagetime = timer;
                        }
                    }
                }
                else
                {
                    // Resetting to -100 clears the pacing once fuel is back above 0.2. The next
                    // empty warning can then fire at once, and a low warning once timer passes 20.
                    lastmessagetime = -100;
                }
            }
            yield return fuel_check_delay;
        }
    }
}
