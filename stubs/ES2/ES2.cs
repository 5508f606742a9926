// Stand-in for Easy Save 2 (ES2): keeps each saved key as JSON in one file in the data folder.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES2
{
    static readonly KeyFile<JToken> file = new KeyFile<JToken>("ES2.json");
    public static bool Exists(string identifier) => file.Values.ContainsKey(identifier);
    public static T Load<T>(string identifier)
    {
        if (!file.Values.TryGetValue(identifier, out var v)) throw new KeyNotFoundException("ES2: no data saved under " + identifier);
        return v.ToObject<T>();
    }
    public static void Save<T>(T value, string identifier) => file.Set(identifier, value == null ? JValue.CreateNull() : JToken.FromObject(value));
}
