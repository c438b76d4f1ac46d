using UnityEngine;
using UnityEngine.UI;

/// <summary>Прогресс миссии. The mission progress display.</summary>
public class MissionProgress : MonoBehaviour
{
    public bool complete;

    public void Complete()
    {
        complete = true;
        GetComponent<Text>().text = "100%";
    }
}
