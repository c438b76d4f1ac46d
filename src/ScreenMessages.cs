using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Сообщения на экране. Shows each message on its Text for its seconds.</summary>
public class ScreenMessages : MonoBehaviour
{
    public static ScreenMessages SM;
    private readonly List<(string text, float until)> shown = new List<(string, float)>();

    void Awake()
    {
        SM = this;
    }

    // type 0: сообщение, 1: предупреждение (shown with "!"). Messages always show at once here,
    // whatever the last flag says.
    public void AddScreenMessage(string text, int type, float seconds, bool show_now)
    {
        shown.Add(((type == 1 ? "! " : "") + text, Time.time + seconds));
        show();
    }

    void Update()
    {
        if (shown.RemoveAll(m => m.until <= Time.time) > 0)
        {
            show();
        }
    }

    private void show()
    {
        GetComponent<Text>().text = string.Join(" | ", shown.Select(m => m.text));
    }
}
