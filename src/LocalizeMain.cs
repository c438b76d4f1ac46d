using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Загрузка строк языка (на Canvas). Loads a language's strings from Languages/{language}.json.
/// </summary>
public class LocalizeMain : MonoBehaviour
{
    void Awake()
    {
        // Every scene has its strings as soon as its Canvas comes alive.
        SetCurrentLanguage(LocalDictionary.CurrentLanguage);
    }

    public void SetCurrentLanguage(string language)
    {
        string path = Path.Combine(System.AppContext.BaseDirectory, "Languages", language + ".json");
        LocalDictionary.dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
        LocalDictionary.CurrentLanguage = language;
    }
}
