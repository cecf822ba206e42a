// Stand-in for Unity's Time, Input, Screen, Application, Debug, Event and the enums and attributes the
// scripts name, so that they build and run on .NET; it is not Unity. A host (example, tests) sets the input
// and the platform; EngineLoop clears a frame's presses, releases and axes after the frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        static readonly bool[] s_Held = new bool[3];
        static readonly bool[] s_Up = new bool[3];
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static Touch[] touches { get; private set; } = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetMouseButton(int button)
        {
            return s_Held[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return s_Up[button];
        }

        public static float GetAxis(string axisName)
        {
            return s_Axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        /// <summary>
        /// Host: holds or releases a mouse button; a release shows in GetMouseButtonUp for this frame.
        /// </summary>
        public static void SetMouseButton(int button, bool held)
        {
            s_Up[button] |= s_Held[button] && !held;
            s_Held[button] = held;
        }

        /// <summary>
        /// Host: an axis value for this frame.
        /// </summary>
        public static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }

        /// <summary>
        /// Host: a key pressed this frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            s_KeysDown.Add(key);
        }

        /// <summary>
        /// Host: the touches of this frame.
        /// </summary>
        public static void SetTouches(params Touch[] frameTouches)
        {
            touches = frameTouches;
        }

        internal static void EndFrame()
        {
            Array.Clear(s_Up);
            s_Axes.Clear();
            s_KeysDown.Clear();
            touches = new Touch[0];
        }

        internal static void Clear()
        {
            EndFrame();
            Array.Clear(s_Held);
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer,
        WindowsEditor,
        OSXPlayer,
        LinuxPlayer,
        IPhonePlayer,
        Android,
        WebGLPlayer
    }

    public static class Application
    {
        static string s_PersistentDataPath;

        /// <summary>
        /// Set by the host; the desktop by default.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

        /// <summary>
        /// StreamingAssets beside the build output unless the host points it elsewhere.
        /// </summary>
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// A folder of the user's that is created on first use, unless the host points it elsewhere.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CommonPlatform");
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        /// <summary>
        /// True once Quit was called; the host ends its loop.
        /// </summary>
        public static bool isQuitRequested { get; set; }

        public static void Quit()
        {
            isQuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public enum EventType
    {
        MouseDown,
        MouseUp,
        Repaint
    }

    public class Event
    {
        public EventType type = EventType.Repaint;
        public int clickCount;

        /// <summary>
        /// The event OnGUI handles now: the host's event of this frame, or a repaint.
        /// </summary>
        public static Event current { get; set; }

        public bool isMouse
        {
            get { return type == EventType.MouseDown || type == EventType.MouseUp; }
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
