// Stand-in for the Unity engine's Time, Input, Debug, Application, scenes, UI button and event system.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame() { frameCount++; time += deltaTime; }
        internal static void Reset() { timeScale = 1f; time = 0; frameCount = 0; }
    }

    /// <summary>Buttons, keys ("F8") and mouse buttons ("mouse0") held by the host; a Down lasts the first frame held.</summary>
    public static class Input
    {
        static readonly Dictionary<string, int> held = new Dictionary<string, int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;

        internal static void SetHeld(string name, bool isHeld)
        {
            if (!isHeld) { held.Remove(name); }
            else if (!held.ContainsKey(name)) { held[name] = -1; }
        }

        internal static void BeginFrame()
        {
            foreach (string name in new List<string>(held.Keys))
            {
                if (held[name] < 0) { held[name] = Time.frameCount; }
            }
        }

        internal static void Reset() { held.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

        static bool Down(string name) { int frame; return held.TryGetValue(name, out frame) && frame == Time.frameCount; }

        /// <summary>
        /// A button or axis the host never set gives false or 0 here, while Unity throws an
        /// ArgumentException for a name not set up in its input settings.
        /// </summary>
        public static bool GetButton(string name) { return held.ContainsKey(name); }
        public static bool GetButtonDown(string name) { return Down(name); }
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
        public static bool GetKeyDown(KeyCode key) { return Down(key.ToString()); }
        public static bool GetMouseButton(int button) { return held.ContainsKey("mouse" + button); }
        public static bool GetMouseButtonDown(int button) { return Down("mouse" + button); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Application
    {
        public static bool runInBackground;
        public static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");

        public static void Quit() { Engine.QuitRequested = true; }

        /// <summary>Writes a blank PNG of superSize times the screen's size: the picture itself is rendering.</summary>
        public static void CaptureScreenshot(string path, int superSize)
        {
            // The file is written at once here, while Unity writes it after the current frame has
            // been rendered.
            int w = Screen.width * Math.Max(1, superSize), h = Screen.height * Math.Max(1, superSize);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * 3];
                for (int y = 0; y < h; y++) { z.Write(row, 0, row.Length); }
            }
            using (BinaryWriter png = new BinaryWriter(File.Create(path)))
            {
                png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
                byte[] header = new byte[13];
                BigEndian(header, 0, w);
                BigEndian(header, 4, h);
                header[8] = 8;
                header[9] = 2;
                Chunk(png, "IHDR", header);
                Chunk(png, "IDAT", raw.ToArray());
                Chunk(png, "IEND", new byte[0]);
            }
        }

        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(BinaryWriter png, string type, byte[] data)
        {
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) { body[i] = (byte)type[i]; }
            data.CopyTo(body, 4);
            byte[] n = new byte[4];
            BigEndian(n, 0, data.Length);
            png.Write(n);
            png.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in body)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) { crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            }
            BigEndian(n, 0, (int)~crc);
            png.Write(n);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public bool isLoaded;
    }

    public static class SceneManager
    {
        /// <summary>
        /// isLoaded is left false here, while Unity reports the active scene as loaded.
        /// </summary>
        public static Scene GetActiveScene() { return new Scene { buildIndex = World.activeScene }; }
        /// <summary>The load happens at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) { World.pendingScene = sceneBuildIndex; }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}
