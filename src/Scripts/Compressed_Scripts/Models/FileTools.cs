using System.IO;
using System.Text;
using UnityEngine;

namespace Models
{
    /// <summary> Text files kept under Application.persistentDataPath (the story scripts' local cache). </summary>
    public static class FileTools
    {
        public static string GetPath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        public static bool FileExists(string fileName)
        {
            return !string.IsNullOrEmpty(fileName) && File.Exists(GetPath(fileName));
        }

        /// <summary> The file's text, or an empty string when there is no such file. </summary>
        public static string LoadFileIntoString(string fileName)
        {
            if (!FileExists(fileName))
            {
                return string.Empty;
            }
            return File.ReadAllText(GetPath(fileName), Encoding.UTF8);
        }

        public static void WriteToFile(string fileName, string content)
        {
            string path = GetPath(fileName);
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(path, content ?? string.Empty, new UTF8Encoding(false));
        }
    }
}
