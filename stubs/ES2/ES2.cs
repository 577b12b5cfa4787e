// Stand-in for the Easy Save 2 plug-in (ES2): real files in the save folder
// (Application.persistentDataPath). Save(value, "file?tag=name") writes one tagged value,
// Load<T> reads it back, Exists answers for a file or for a tag in it. A file holds its tags as JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES2
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    static void Parse(string id, out string path, out string tag)
    {
        string file = id, t = null;
        int q = id.IndexOf('?');
        if (q >= 0)
        {
            file = id.Substring(0, q);
            foreach (var part in id.Substring(q + 1).Split('&'))
                if (part.StartsWith("tag=")) t = part.Substring(4);
        }
        path = Path.IsPathRooted(file) ? file : Path.Combine(Application.persistentDataPath, file);
        tag = t ?? "";
    }

    static JsonObject Read(string path)
    {
        if (!File.Exists(path)) return new JsonObject();
        try { return JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? new JsonObject(); }
        catch (JsonException) { return new JsonObject(); }
    }

    public static void Save<T>(T value, string id)
    {
        Parse(id, out var path, out var tag);
        var data = Read(path);
        data[tag] = JsonSerializer.SerializeToNode(value, options);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, data.ToJsonString());
    }

    public static T Load<T>(string id)
    {
        Parse(id, out var path, out var tag);
        var data = Read(path);
        if (!data.TryGetPropertyValue(tag, out var node))
            throw new Exception("Tag '" + tag + "' does not exist in file '" + path + "'.");
        return node == null ? default : node.Deserialize<T>(options);
    }

    public static bool Exists(string id)
    {
        Parse(id, out var path, out var tag);
        if (!File.Exists(path)) return false;
        return tag == "" || Read(path).ContainsKey(tag);
    }

    public static void Delete(string id)
    {
        Parse(id, out var path, out var tag);
        if (tag == "") { if (File.Exists(path)) File.Delete(path); return; }
        var data = Read(path);
        if (data.Remove(tag)) File.WriteAllText(path, data.ToJsonString());
    }
}
