// Part of the plain stand-in for the Unity engine (not the engine itself): time, input, screen and platform.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.deltaTime; } }
    }

    // The input the host handed in for this frame (Engine.SetInput); only the left button (0) exists.
    public static class Input
    {
        public static Vector3 mousePosition { get { return Engine.input.mousePosition; } }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.input.buttonDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.input.buttonUp; }
        public static bool GetKeyUp(KeyCode key) { return Engine.input.keysUp != null && Engine.input.keysUp.Contains(key); }
    }

    public static class Screen
    {
        const int DefaultWidth = 1366, DefaultHeight = 768;
        public static int width { get; private set; } = DefaultWidth;
        public static int height { get; private set; } = DefaultHeight;
        public static bool fullScreen { get; set; }

        /// <summary>
        /// The new size and mode are seen at once by the next read of width and height; in Unity
        /// the switch takes effect at the end of the current frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Clear() { SetResolution(DefaultWidth, DefaultHeight, false); }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        internal static Texture2D texture;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed device type and shader level, whatever machine runs the code; Unity reports the
        /// real graphics device.
        /// </summary>
        public static Rendering.GraphicsDeviceType graphicsDeviceType { get { return Rendering.GraphicsDeviceType.OpenGLCore; } }
        public static int graphicsShaderLevel { get { return 50; } }
    }

    public static class Application
    {
        public static string streamingAssetsPath { get { return Engine.streamingAssetsPath; } }
        public static string persistentDataPath { get { return Engine.persistentDataPath; } }
        public static void Quit() { Engine.quitRequested = true; }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Direct3D11 = 2, Null = 4, OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17, Direct3D12 = 18, Vulkan = 21 }
}
