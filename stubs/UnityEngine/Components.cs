// Stand-in for the Unity engine's Animator, CanvasGroup, Canvas and Screen (not the real engine):
// no rendering; the Animator keeps the last parameter values, the Screen what it was given, in PlayerPrefs
// for the next run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [NonSerialized]
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        /// <summary>
        /// The trigger stays true here until SetBool clears it; Unity's Animator resets a trigger
        /// once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out bool value) && value;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }

    public static class Screen
    {
        public static Resolution[] resolutions
        {
            get
            {
                int[] sizes = { 640, 480, 800, 600, 1024, 768, 1280, 720, 1280, 720, 1366, 768, 1600, 900, 1920, 1080 };
                var list = new Resolution[sizes.Length / 2];
                for (int i = 0; i < list.Length; i++) list[i] = new Resolution { width = sizes[2 * i], height = sizes[2 * i + 1] };
                return list;
            }
        }

        static Screen()
        {
            Reset();
        }

        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; set; }

        /// <summary>
        /// All three values change at once here; Unity applies a resolution change only when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
            PlayerPrefs.SetInt("Screen.width", width);
            PlayerPrefs.SetInt("Screen.height", height);
            PlayerPrefs.SetInt("Screen.fullScreen", fullscreen ? 1 : 0);
        }

        internal static void Reset()
        {
            width = PlayerPrefs.GetInt("Screen.width", 1920);
            height = PlayerPrefs.GetInt("Screen.height", 1080);
            fullScreen = PlayerPrefs.GetInt("Screen.fullScreen", 1) == 1;
        }
    }
}
