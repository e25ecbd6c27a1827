// Stand-in for the Unity engine (not Unity's code): saved preferences, the data folder, the screen
// and textures. There is no renderer, so the screen reads as blank pixels.
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

namespace UnityEngine
{
    /// <summary>
    /// Kept as key=value lines in playerprefs.txt in Application.persistentDataPath, read at first
    /// use and written on every Set. Missing keys give 0 and "".
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, string> Values()
        {
            if (values == null)
            {
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                        values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            }
            return values;
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return Values().TryGetValue(key, out string value) ? value : "";
        }

        public static int GetInt(string key)
        {
            return HasKey(key) ? int.Parse(GetString(key)) : 0;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values)
                lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }
    }

    public static class Application
    {
        /// <summary>PERSISTENT_DATA_PATH, else a folder under the user's local application data; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dots-merge");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Object
    {
        internal SKBitmap bitmap;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            bitmap = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Opaque);
        }

        /// <summary>Nothing is rendered, so the pixels read are blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            bitmap.Erase(SKColors.Black);
        }

        public void Apply()
        {
        }

        public byte[] EncodeToJPG()
        {
            using (SKData data = bitmap.Encode(SKEncodedImageFormat.Jpeg, 75))
                return data.ToArray();
        }
    }
}
