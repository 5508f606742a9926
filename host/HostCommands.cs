// The host's commands, one a line: they drive the player loop and input as a device would, and
// show what the screen holds as text.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace DorteRia.Host
{
    public class HostCommands
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Runs frames for the given seconds of simulated time.</summary>
        public void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !Application.QuitRequested; i++)
                EngineHost.Frame(FrameTime);
        }

        /// <summary>A touch at screen pixel (x, y): the UI item under it, if any, gets down, click and release.</summary>
        public void Tap(float x, float y)
        {
            var item = tk2dUICamera.Pick(new Vector3(x, y, 0));
            Input.SetPointer(x, y, TouchPhase.Began);
            if (item != null) item.SimulateDown();
            EngineHost.Frame(FrameTime);
            Input.SetPointer(x, y, TouchPhase.Ended);
            if (item != null && item == tk2dUICamera.Pick(new Vector3(x, y, 0)))
            {
                item.SimulateClick();
                item.SimulateRelease();
            }
            EngineHost.Frame(FrameTime);
        }

        public void Drag(float x0, float y0, float x1, float y1, float seconds)
        {
            int steps = Math.Max(2, (int)Math.Round(seconds / FrameTime));
            Input.SetPointer(x0, y0, TouchPhase.Began);
            EngineHost.Frame(FrameTime);
            for (int i = 1; i < steps; i++)
            {
                float k = (float)i / steps;
                Input.SetPointer(x0 + (x1 - x0) * k, y0 + (y1 - y0) * k, TouchPhase.Moved);
                EngineHost.Frame(FrameTime);
            }
            Input.SetPointer(x1, y1, TouchPhase.Ended);
            EngineHost.Frame(FrameTime);
        }

        /// <summary>What a tk2dUIItem does on a click: the message to the object at that path.</summary>
        public bool Send(string path, string method)
        {
            var target = GameObject.Find(path);
            if (target == null) return false;
            target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
            EngineHost.Frame(FrameTime);
            return true;
        }

        public void Escape()
        {
            Input.PressKey(KeyCode.Escape);
            EngineHost.Frame(FrameTime);
        }

        /// <summary>The app comes back (true) or goes to the background (false).</summary>
        public void Focus(bool on)
        {
            EngineHost.Broadcast("OnApplicationPause", !on);
            EngineHost.Broadcast("OnApplicationFocus", on);
            EngineHost.Frame(FrameTime);
        }

        /// <summary>The player leaves the app: it goes to the background, then quits.</summary>
        public void Quit()
        {
            Focus(false);
            EngineHost.Broadcast("OnApplicationQuit");
        }

        /// <summary>The active objects below path (all roots when empty): names, labels and sprite names.</summary>
        public string Show(string path)
        {
            var text = new StringBuilder();
            if (string.IsNullOrEmpty(path))
            {
                foreach (var root in EngineHost.AllObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
                    Describe(root.transform, 0, text);
            }
            else
            {
                var start = GameObject.Find(path);
                if (start == null) return "nothing active at " + path + "\n";
                Describe(start.transform, 0, text);
            }
            return text.ToString();
        }

        static void Describe(Transform t, int depth, StringBuilder text)
        {
            if (!t.gameObject.activeInHierarchy) return;
            text.Append(' ', depth * 2).Append(t.name);
            var label = t.GetComponents<tk2dTextMesh>().FirstOrDefault();
            if (label != null) text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
            var sprite = t.GetComponents<tk2dBaseSprite>().FirstOrDefault();
            if (sprite != null && !string.IsNullOrEmpty(sprite.SpriteName)) text.Append(" [").Append(sprite.SpriteName).Append(']');
            text.Append('\n');
            foreach (Transform child in t) Describe(child, depth + 1, text);
        }

        /// <summary>Runs one command line; returns what it prints, or null when the game should end.</summary>
        public string Execute(string line)
        {
            var words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            float F(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
            switch (words[0])
            {
                case "wait": Wait(words.Length > 1 ? F(1) : FrameTime); return "";
                case "tap": Tap(F(1), F(2)); return "";
                case "drag": Drag(F(1), F(2), F(3), F(4), words.Length > 5 ? F(5) : 0.3f); return "";
                case "send": return Send(words[1], words[2]) ? "" : "nothing active at " + words[1] + "\n";
                case "key": if (words.Length > 1 && words[1] == "escape") Escape(); return "";
                case "focus": Focus(words.Length > 1 && words[1] == "on"); return "";
                case "show": return Show(words.Length > 1 ? words[1] : null);
                case "quit": Quit(); return null;
                default: return "unknown command: " + words[0] + "\n";
            }
        }
    }
}
