// Stand-in for the Unity engine's assets (not the real engine): Resources.Load reads
// <AppContext.BaseDirectory>/Resources/<path>.* (null where no file exists); TextAsset and Sprite.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, file + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(f) != file) continue;
                // Any type but TextAsset comes back as a blank new instance that holds nothing
                // from the file, where Unity loads the asset's data.
                Object asset = typeof(T) == typeof(TextAsset) ? new TextAsset(File.ReadAllText(f)) : (Object)Activator.CreateInstance(typeof(T), true);
                asset.name = file;
                return asset as T;
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public sealed class Sprite : Object
    {
    }
}
