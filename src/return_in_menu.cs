using UnityEngine;

/// <summary>Переживает загрузку меню: из какой сцены пришли. Tells the menu which scene the player left.</summary>
public class return_in_menu : MonoBehaviour
{
    public string scene_name;
}
