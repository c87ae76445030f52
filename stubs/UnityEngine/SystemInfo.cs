// Stand-in for Unity's UnityEngine.SystemInfo: a stable device id kept in a file in the data folder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>Stable per data folder: generated once and kept in device_id.txt under Application.persistentDataPath.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "device_id.txt");
                if (File.Exists(file))
                {
                    var id = File.ReadAllText(file).Trim();
                    if (id.Length > 0) return id;
                }
                var created = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, created);
                return created;
            }
        }
    }
}
