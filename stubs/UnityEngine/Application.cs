// Stand-in for Unity's Application and Debug: data folders from the environment, log lines to the console.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>PROGRAM_DATA_PATH if set, else LocalApplicationData/Program; created on read.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PROGRAM_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string dataPath { get { var p = persistentDataPath + "/Assets"; Directory.CreateDirectory(p); return p; } }
        /// <summary>Settable in the stand-in (Unity takes it from the build settings).</summary>
        public static string identifier { get; set; } = "";
        public static bool isPlaying => true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogWarning(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Out.WriteLine(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }
}
