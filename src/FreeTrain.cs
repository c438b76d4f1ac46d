using UnityEngine;

/// <summary>Свободный состав с вагонами. A free train: its wagons and the track point it stands on.</summary>
public class FreeTrain : MonoBehaviour
{
    public TrainCollisionMain[] wagon_tc;
    public int Real_wagon_count;
    public int cur; // точка пути; the track point

    public float calculate_train_length()
    {
        float length = 0;
        for (int i = 0; i < Real_wagon_count; i++)
        {
            length += wagon_tc[i].length;
        }
        return length;
    }

    //Нажатие на состав: выбрать его для задачи. A click selects the train for a random task.
    void OnMouseDown()
    {
        controls c = GameObject.Find("Controls").GetComponent<controls>();
        c.freetrain_temp = this;
        c.random_task_selection_window();
    }
}
