// Stand-in for the Unity engine (UnityEngine): Application (levels, quit, URLs, data path, screenshots),
// Resources and TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        public static int targetFrameRate { get; set; }

        public static int loadedLevel
        {
            get { return 0; }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = "./persistent";
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // The level is loaded at the end of the frame.
        public static void LoadLevel(int index)
        {
            Engine.pendingLevel = index;
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }

        // Writes the screen as PNG; the renderer stand-in leaves the screen black.
        public static void CaptureScreenshot(string filename, int superSize = 0)
        {
            Texture2D screen = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            screen.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
            File.WriteAllBytes(filename, screen.EncodeToPNG());
            Debug.Log("CaptureScreenshot: " + filename);
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    public class Resources
    {
        // Reads Resources/<path>.bytes under the working directory; null when missing.
        public static Object Load(string path)
        {
            string file = Path.Combine("Resources", path + ".bytes");
            if (!File.Exists(file)) return null;
            return new TextAsset { name = path, bytes = File.ReadAllBytes(file) };
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }
}
