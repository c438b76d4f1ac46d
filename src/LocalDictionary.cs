using System.Collections.Generic;

/// <summary>
/// Строки текущего языка. The strings of the current language, filled by LocalizeMain.
/// </summary>
public static class LocalDictionary
{
    public static Dictionary<string, string> dictionary = new Dictionary<string, string>();
    public static string CurrentLanguage = "English";
}
