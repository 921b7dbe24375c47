// Stand-in for the rest of the Unity engine that the scripts use: time, the log, input, resources,
// attributes and the yield instructions of coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Messages go to standard output with only a text prefix for their level. Unity sends
            // them to its own console and log with a real log type.
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        /// <summary>Pauses the editor; does nothing in a player.</summary>
        public static void Break()
        {
        }
    }

    public static class Input
    {
        /// <summary>Set by the host's part.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>Stand-in only: the host sets it for a click; it holds until the frame ends.</summary>
        public static bool mouseButtonPressed;

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is reported in this stub, so right and middle clicks always give
            // false. Unity reports those buttons too.
            return button == 0 && mouseButtonPressed;
        }
    }

    public static class Physics2D
    {
        public static bool alwaysShowColliders;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>A TextAsset or a Material from the file of that name in the output's Resources folder.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
            if (files.Length == 0) return null;
            // Only the first file of that name is used, whatever its extension. A Material gets
            // just its name, because nothing is read from the file.
            if (typeof(T) == typeof(TextAsset)) return new TextAsset { name = path, text = File.ReadAllText(files[0]) } as T;
            if (typeof(T) == typeof(Material)) return new Material { name = path } as T;
            // Every type other than TextAsset and Material gives null here even when the file
            // exists. Unity loads any asset type from Resources.
            return null;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> wait;

        internal bool done
        {
            get { return !Engine.coroutines.Contains(this); }
        }

        internal bool Waiting()
        {
            return wait != null && wait();
        }

        /// <summary>Runs the routine to its next yield and sets what that yield waits for.</summary>
        internal void Advance()
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is CustomYieldInstruction custom)
                {
                    wait = () => custom.keepWaiting;
                }
                else if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                else if (current is WaitForSeconds seconds)
                {
                    var until = Time.time + seconds.seconds;
                    wait = () => Time.time < until;
                }
                else if (current is Coroutine other)
                {
                    wait = () => !other.done;
                }
                else
                {
                    var frame = Time.frameCount;
                    wait = () => Time.frameCount <= frame;
                }
                return;
            }
            Engine.coroutines.Remove(this);
        }
    }
}
