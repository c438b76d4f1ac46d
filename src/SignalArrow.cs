using UnityEngine;
using UnityEngine.UI;

/// <summary>Стрелка на экране. The on-screen arrow towards a train; hidden for none.</summary>
public class SignalArrow : MonoBehaviour
{
    public GameObject train;

    public void Set_Train_to_Display(GameObject target)
    {
        train = target;
        GetComponent<Text>().text = target ? "-> " + target.name : "";
    }
}
