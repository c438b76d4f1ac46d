using UnityEngine;

/// <summary>
/// Цель игровой задачи. A mission target. type: 0 passenger stop, 1 freight delivery, 2 freight
/// pickup, 10 sorting, 11 snow clearing. station and path are 1-based; -1 means none.
/// </summary>
public class Targets
{
    public int type;
    public int station;
    public int path;
    public float start; // участок пути; the stretch of the path
    public float end;
    public GameObject train; // поезд задачи; the train of the task, null for mixed wagons
    public string name;
    public TrainCollisionMain[] wagons_tc;
    public TrainCollisionMain[] wagons_tc_full;
    public float completeTime = -1; // -1 until done

    public Targets(int type, int station)
    {
        this.type = type;
        this.station = station;
    }

    public Targets(int type, int station, int path, float start, float end, GameObject train, string name) : this(type, station)
    {
        this.path = path;
        this.start = start;
        this.end = end;
        this.train = train;
        this.name = name;
    }
}
