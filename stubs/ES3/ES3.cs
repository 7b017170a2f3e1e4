// Stand-in for Easy Save (ES3): keys saved for real, one JSON file per ES3 file name, under
// Application.persistentDataPath. Values of the game's own classes are saved by their public and
// [SerializeField] fields (Newtonsoft.Json underneath). Written for this project.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Each call parses the whole file again and each write rewrites it whole, so keys of one file
/// share one JSON object; a missing file reads as empty.
/// </summary>
public static class ES3
{
    public const string DefaultFile = "SaveFile.es3";
    static readonly JsonSerializer s_serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        ContractResolver = new JsonUtility.FieldResolver(),
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
    });

    static string PathOf(string file) => Path.Combine(Application.persistentDataPath, file);

    static JObject Read(string file)
    {
        var p = PathOf(file);
        return File.Exists(p) ? JObject.Parse(File.ReadAllText(p)) : new JObject();
    }

    public static void Save<T>(string key, T value) => Save(key, value, DefaultFile);
    public static void Save<T>(string key, T value, string filePath)
    {
        var o = Read(filePath);
        o[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, s_serializer);
        File.WriteAllText(PathOf(filePath), o.ToString(Formatting.Indented));
    }
    public static void Save(string key, object value) => Save<object>(key, value, DefaultFile);
    public static void Save(string key, object value, string filePath) => Save<object>(key, value, filePath);

    public static T Load<T>(string key) => Load<T>(key, DefaultFile);
    public static T Load<T>(string key, string filePath)
    {
        var o = Read(filePath);
        // A missing file also ends here, where Easy Save throws FileNotFoundException instead.
        if (!o.TryGetValue(key, out var v)) throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + filePath + "\".");
        return v.ToObject<T>(s_serializer);
    }
    public static T Load<T>(string key, T defaultValue) => Load(key, DefaultFile, defaultValue);
    public static T Load<T>(string key, string filePath, T defaultValue)
    {
        var o = Read(filePath);
        return o.TryGetValue(key, out var v) ? v.ToObject<T>(s_serializer) : defaultValue;
    }

    public static bool KeyExists(string key) => KeyExists(key, DefaultFile);
    public static bool KeyExists(string key, string filePath) => Read(filePath).ContainsKey(key);
    public static bool FileExists(string filePath) => File.Exists(PathOf(filePath));
    public static void DeleteKey(string key) => DeleteKey(key, DefaultFile);
    public static void DeleteKey(string key, string filePath)
    {
        var o = Read(filePath);
        if (o.Remove(key)) File.WriteAllText(PathOf(filePath), o.ToString(Formatting.Indented));
    }
    public static void DeleteFile(string filePath) { if (File.Exists(PathOf(filePath))) File.Delete(PathOf(filePath)); }
    public static void DeleteFile() => DeleteFile(DefaultFile);
}
