using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

namespace GameLogic
{
    /// <summary>
    /// Offline cache of the master data models: Save/Load an object as JSON (its public properties) in a file under Application.persistentDataPath.
    /// </summary>
    public static class Serializer
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            ReferenceHandler = ReferenceHandler.IgnoreCycles,
        };

        public static string GetPath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        public static void Save<T>(string fileName, T obj)
        {
            try
            {
                string path = GetPath(fileName);
                string folder = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                File.WriteAllText(path, JsonSerializer.Serialize(obj, typeof(T), Options));
            }
            catch (Exception e)
            {
                Debug.LogError("Serializer: couldn't save " + fileName + ": " + e.Message);
            }
        }

        /// <summary> The object saved in the file, or null when there is none (or it can't be read). </summary>
        public static T Load<T>(string fileName) where T : class
        {
            string path = GetPath(fileName);
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                return JsonSerializer.Deserialize(File.ReadAllText(path), typeof(T), Options) as T;
            }
            catch (Exception e)
            {
                Debug.LogError("Serializer: couldn't load " + fileName + ": " + e.Message);
                return null;
            }
        }
    }
}
