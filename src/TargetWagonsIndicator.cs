using UnityEngine;

/// <summary>Индикатор вагонов цели. The target wagons indicator.</summary>
public class TargetWagonsIndicator : MonoBehaviour
{
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
