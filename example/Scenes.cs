// The host's scenes, built in code as a Unity scene would hold them. The tests load these same scenes.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Program calls this before its first LoadScene. The keys are the names that LoadScene and the
    /// host's argument use.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes["main_menu"] = main_menu;
        Engine.Scenes["mission_1"] = mission_1;
    }

    /// <summary>
    /// Parenting comes before SetActive, so a child made with active false under an active parent
    /// is hidden. Hidden objects can't be reached by GameObject.Find.
    /// </summary>
    static GameObject obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A null value, as PathAnalizer's Text gets, leaves text null rather than empty.
    /// </summary>
    static Text text(string name, GameObject parent, string value = "")
    {
        var t = obj(name, parent).AddComponent<Text>();
        t.text = value;
        return t;
    }

    /// <summary>
    /// The label Text is made only when label or label_name is given, and is named label_name or
    /// else name plus _Text. Button_Exit gets Button_Exit_Text reading Exit, while the social
    /// buttons get no label.
    /// </summary>
    static Button button(string name, GameObject parent, UnityAction click = null, string label = null, string label_name = null)
    {
        var b = obj(name, parent).AddComponent<Button>();
        if (click != null) b.onClick.AddListener(click);
        if (label != null || label_name != null) text(label_name ?? name + "_Text", b.gameObject, label);
        return b;
    }

    static void main_menu()
    {
        obj("Advertisment").AddComponent<Advertisment>();
        var canvas = obj("Canvas");
        canvas.AddComponent<LocalizeMain>();
        var menu = obj("Panel_Menu", canvas);
        var settings = obj("Panel_Settings_Menu", canvas, false);
        var panel_menu = menu.AddComponent<Panel_Menu>();
        button("Button_Exit", menu, panel_menu.exit_window, "Exit");
        // Settings and Back swap the two panels, each switching one off and the other on.
        button("Button_Settings", menu, () => { menu.SetActive(false); settings.SetActive(true); }, "Settings");
        button("Button_Ad", menu, null, "No ads");
        foreach (var soc in new[] { "Discord", "Icq", "Telegram", "Vk" }) button("Button_Soc_" + soc, menu);
        button("Button_Back", settings, () => { settings.SetActive(false); menu.SetActive(true); }, "Back");
        foreach (var b in new[] { "Privacy_Protection_Settings", "Privacy_Settings", "Show_Privacy_Chinese", "Show_Terms_Chinese" }) button("Button_" + b, settings);
        dialog(canvas);
    }

    /// <summary>
    /// Shared by both scenes. In the menu close is null, so Button_Close gets no listener. The
    /// panel is returned so the mission can add its BoxCollider.
    /// </summary>
    static GameObject dialog(GameObject canvas, UnityAction close = null)
    {
        var panel = obj("Panel_Dialog", canvas, false);
        panel.AddComponent<CanvasGroup>();
        text("Text_Message", panel);
        button("Button_1", panel, null, "", "Text_btn1");
        button("Button_2", panel, null, "", "Text_btn2");
        button("Button_Close", panel, close, "X");
        return panel;
    }
}
