using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Пути уровня. The level's track: points with positions and electricity; each station row holds
/// two point indices a path (its first and last point, the points between belong to it).
/// </summary>
public class PathAnalizer : MonoBehaviour
{
    public Vector3[] points;
    public float[] electricity; // 1 под напряжением; 1 where the wire is live
    public int[][] stations;
    public int[] station_border; // +1 or -1 at a path's first point, else 0
    public int[][] station_type; // [0]: 1 or 2 passenger, 3 freight
    public int[] occupied; // id поезда на точке; the id of the train standing on the point, 0 for none
    public int[] reserved; // id поезда, занявшего точку; 0 for none
    public int displayed_type = -1;
    public int displayed_num = -1;

    public float get_current_point_electricity(int point)
    {
        return electricity[point];
    }

    //Длина пути (0-based станция и путь). A path's length along its points.
    public float calculate_station_legth(int station, int path)
    {
        return stretch_length(stations[station][path * 2], stations[station][path * 2 + 1]);
    }

    private float stretch_length(int from, int to)
    {
        float length = 0;
        for (int p = from; p < to; p++)
        {
            float dx = points[p + 1].x - points[p].x, dy = points[p + 1].y - points[p].y, dz = points[p + 1].z - points[p].z;
            length += Mathf.Sqrt(dx * dx + dy * dy + dz * dz);
        }
        return length;
    }

    // Находит самый длинный свободный участок пути: ни поезда, ни брони. Gives the longest free
    // stretch of the path as start and end points; true when it holds the given length.
    public bool check_path_is_free_between_two_points_and_return_params(float length, int station, int path, out int start, out int end)
    {
        start = end = -1;
        float best = -1;
        int run = -1;
        for (int p = stations[station][path * 2]; p <= stations[station][path * 2 + 1]; p++)
        {
            if (occupied[p] != 0 || reserved[p] != 0)
            {
                run = -1;
                continue;
            }
            if (run < 0) run = p;
            float length_here = stretch_length(run, p);
            if (length_here > best)
            {
                best = length_here;
                start = run;
                end = p;
            }
        }
        return best >= length;
    }

    //Снять бронь поезда с пути (1-based). Releases the train's reservations on the path.
    public void dereserve_station_path(int station, int path, int train_id)
    {
        for (int p = stations[station - 1][(path - 1) * 2]; p <= stations[station - 1][(path - 1) * 2 + 1]; p++)
        {
            if (reserved[p] == train_id) reserved[p] = 0;
        }
    }

    //Показать цель по номеру; без номера — никакую. Shows the asked target, none without one.
    public void displaytarget_by_num_queue(int type = -1, int num = -1)
    {
        displayed_type = type;
        displayed_num = num;
        GetComponent<Text>().text = type < 0 ? "" : "target " + num + ", type " + type;
    }
}
