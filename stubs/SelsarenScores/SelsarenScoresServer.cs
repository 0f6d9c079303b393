// Stand-in for the Selsaren score server: each player's best score per score type, kept in scores-server.json under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

internal static class SelsarenScoresServer
{
    internal const int TopScoresCount = 10;
    internal static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
    private const string FileName = "scores-server.json";

    internal class Entry
    {
        public float score;
        public string appData;
        public DateTime performedAt;
    }

    // Score type -> player id -> best score; a missing file is an empty server. Null, the error and its
    // reason when the file can't be read.
    internal static Dictionary<string, Dictionary<string, Entry>> Read(out string error, out string reason)
    {
        error = null;
        reason = null;
        try {
            string path = Path.Combine(Application.persistentDataPath, FileName);
            if (!File.Exists(path)) {
                return new Dictionary<string, Dictionary<string, Entry>>();
            }
            Dictionary<string, Dictionary<string, Entry>> store =
                JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, Entry>>>(File.ReadAllText(path), JsonOptions);
            return store ?? new Dictionary<string, Dictionary<string, Entry>>();
        } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException) {
            error = FileName + " can't be read";
            reason = e.Message;
            return null;
        }
    }

    // Null, or the error (and its reason) when the file can't be written.
    internal static string Write(Dictionary<string, Dictionary<string, Entry>> store, out string reason)
    {
        reason = null;
        try {
            string path = Path.Combine(Application.persistentDataPath, FileName);
            File.WriteAllText(path, JsonSerializer.Serialize(store, JsonOptions));
            return null;
        } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
            reason = e.Message;
            return FileName + " can't be written";
        }
    }
}
