// The console host: it does the engine's part. It loads the scene named by its argument, then reads
// `click NAME` and `wait SECONDS` from standard input, printing the screen after each.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

Scenes.Register();
SceneManager.LoadScene(args.Length > 0 ? args[0] : "main_menu");
Engine.Frame();
show();
string line;
while (!Engine.Quitted && (line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length < 2) continue;
    if (words[0] == "click")
    {
        if (Engine.Click(words[1])) Engine.Frame();
        else Console.WriteLine($"no {words[1]} on screen");
    }
    else if (words[0] == "wait") Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
    if (!Engine.Quitted) show();
}
if (Engine.Quitted) Console.WriteLine("Application.Quit");

// The screen, and on a mission the controller's targets.
static void show()
{
    Console.Write(Engine.Screen());
    var c = GameObject.Find("Controls")?.GetComponent<controls>();
    if (c == null) return;
    for (int i = 0; i < c.targets.Length; i++)
    {
        var t = c.targets[i];
        Console.WriteLine($"  target {i}: type {t.type}, station {t.station}, path {t.path}" + (t.name == null ? "" : $", {t.name.Trim()}") + (i == c.currentTarget ? " (current)" : ""));
    }
}
