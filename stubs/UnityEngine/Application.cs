// Stand-in for Unity's UnityEngine.Application: data folder (settable by the host/tests), quit flag for the host, OpenURL record, log event.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string dataFolder;

        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            var h = logMessageReceived;
            if (h == null) return;
            try { h(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("Exception in log handler: " + e); }
        }

        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>Host-facing: true once the game called Application.Quit(); the host stops running frames.</summary>
        public static bool IsQuitRequested { get; private set; }
        public static void Quit()
        {
            if (IsQuitRequested) return;
            IsQuitRequested = true;
            foreach (var mb in World.behaviours.ToArray())
                if (!mb.destroyed) Messages.Call(mb, "OnApplicationQuit");
        }

        /// <summary>Host-facing: the last URL the game asked to open (nothing is opened).</summary>
        public static string LastOpenedURL { get; private set; }
        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Host/test-facing: sets the folder behind persistentDataPath (PlayerPrefs and device id live there).
        /// Default: "UserData" under the current directory.</summary>
        public static void SetDataPath(string folder)
        {
            dataFolder = folder;
            PlayerPrefs.DataPathChanged();
        }
        public static string persistentDataPath
        {
            get
            {
                if (dataFolder == null) dataFolder = Path.Combine(Directory.GetCurrentDirectory(), "UserData");
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
        }
        public static string temporaryCachePath
        {
            get { var p = Path.Combine(persistentDataPath, "Cache"); Directory.CreateDirectory(p); return p; }
        }

        internal static void Reset() { IsQuitRequested = false; LastOpenedURL = null; }
    }
}
