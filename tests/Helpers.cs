/*
 * Each test gets a fresh world: the engine is reset, Random is seeded with 7 so draws repeat, the
 * scenes are registered and one is loaded. The short lookups find an active object by name and
 * read its Text or Button.
 */
using UnityEngine;
using UnityEngine.UI;

static class Helpers
{
    /// <summary>A fresh program with the scene loaded; in_scene runs after the build, before the scene wakes.</summary>
    public static void load(string scene, bool first_frame = true, System.Action in_scene = null)
    {
        Engine.Reset();
        Random.InitState(7);
        Scenes.Register();
        var build = Engine.Scenes[scene];
        // Wraps the registered builder, so in_scene runs inside Engine.Load after the scene's
        // objects exist but before any of them is woken.
        Engine.Scenes[scene] = () => { build(); in_scene?.Invoke(); };
        Engine.Load(scene);
        // The first frame runs Start on every live behaviour; pass false to inspect or change the
        // scene before any Start.
        if (first_frame) Engine.Frame();
    }

    public static controls mission()
    {
        load("mission_1");
        return GameObject.Find("Controls").GetComponent<controls>();
    }

    public static string text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    public static bool interactable(string name) => GameObject.Find(name).GetComponent<Button>().interactable;

    public static void frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }
}
