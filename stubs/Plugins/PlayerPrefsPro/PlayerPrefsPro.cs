// Stand-in for the PlayerPrefsPro plug-in: classes stored as JSON (the JsonFx stand-in's way) in the
// engine's PlayerPrefs. The key given to Init is kept and used for no cipher.
using UnityEngine;

public static class PlayerPrefsPro
{
    static string key;

    public static void Init(string cipherKey) { key = cipherKey; }

    public static void SetClass<T>(string name, T value) =>
        PlayerPrefs.SetString(name, JsonFx.Json.JsonWriter.Serialize(value));

    public static T GetClass<T>(string name) =>
        PlayerPrefs.HasKey(name) ? JsonFx.Json.JsonReader.Deserialize<T>(PlayerPrefs.GetString(name)) : default(T);

    public static bool HasKey(string name) => PlayerPrefs.HasKey(name);

    public static void DeleteAll() => PlayerPrefs.DeleteAll();
}
