// Stand-in for Easy Save 2 (ES2): keeps each saved key as JSON in one file in the data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES2
{
    static Dictionary<string, JToken> values;
    static string loadedFrom;
    static string FilePath => Path.Combine(Application.persistentDataPath, "ES2.json");
    static Dictionary<string, JToken> Values
    {
        get
        {
            if (values == null || loadedFrom != FilePath)
            {
                loadedFrom = FilePath;
                values = File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, JToken>()
                    : new Dictionary<string, JToken>();
            }
            return values;
        }
    }
    static void Flush()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
    }
    public static bool Exists(string identifier) => Values.ContainsKey(identifier);
    public static T Load<T>(string identifier)
    {
        if (!Values.TryGetValue(identifier, out var v)) throw new KeyNotFoundException("ES2: no data saved under " + identifier);
        return v.ToObject<T>();
    }
    public static void Save<T>(T value, string identifier) { Values[identifier] = value == null ? JValue.CreateNull() : JToken.FromObject(value); Flush(); }
    public static void Delete(string identifier) { Values.Remove(identifier); Flush(); }
    public static void DeleteDefaultFolder() { Values.Clear(); Flush(); }
}
