using UnityEngine;

/// <summary>Бот. A bot train; the player chooses what it does when it arrives.</summary>
public class DummyTrain : MonoBehaviour
{
    public string on_arrival = "go";

    public void ask_stop_action()
    {
        on_arrival = "stop";
    }

    public void ask_reverse_action()
    {
        on_arrival = "reverse";
    }
}
