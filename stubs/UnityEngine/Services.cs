// Stand-in for the Unity engine's static services (not the real engine): Time (advanced by
// EngineHost), Debug (one line per call on standard error), Mathf, Random and Application.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine("[log] " + message);
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("[error] " + message);
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }
    }

    public static class Mathf
    {
        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)Round(f);
        }

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static int Abs(int value)
        {
            return Math.Abs(value);
        }
    }

    public static class Random
    {
        private static System.Random rng = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return rng.Next(minInclusive, maxExclusive);
        }

        /// <summary>
        /// A seed gives System.Random's sequence here, not Unity's, so a seeded draw yields other
        /// numbers than the engine would for the same seed.
        /// </summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }
    }

    public static class Application
    {
        // UNITY_PERSISTENT_DATA_PATH moves the folder (read again on EngineHost.Reset).
        public static string persistentDataPath { get; private set; } = DataPath();

        internal static void ReadDataPath()
        {
            persistentDataPath = DataPath();
        }

        private static string DataPath()
        {
            return Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MellaVia");
        }
    }
}
