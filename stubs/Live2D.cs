// Stand-in for the Live2D renderer (namespace live2d), not Live2D itself: it draws nothing. It prints which motion
// starts and when the model begins or stops being drawn, and times a motion by its .mtn data ($fps and the
// number of frames). Its model file is a placeholder of its own: "moc", a byte, then the canvas width as a float.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace live2d
{
    public static class Live2D
    {
        public static void init() { }
    }

    public class Live2DModelUnity
    {
        float canvasWidth;
        bool drawn, shown;

        public static Live2DModelUnity loadModel(byte[] moc)
        {
            if (Encoding.ASCII.GetString(moc, 0, 3) != "moc") throw new InvalidDataException("not a moc file");
            return new Live2DModelUnity { canvasWidth = BitConverter.ToSingle(moc, 4) };
        }

        public void setRenderMode(int mode) { }
        public void setTexture(int no, Texture2D texture) { }
        public float getCanvasWidth() => canvasWidth;
        public void setMatrix(Matrix4x4 matrix) { }

        // Reports whether the frame before drew the model, when that changes.
        public void update()
        {
            if (drawn != shown) Console.WriteLine((shown = drawn) ? "Live2D: model drawn" : "Live2D: model hidden");
            drawn = false;
        }

        public void draw() => drawn = true;
    }

    public class Live2DMotion
    {
        internal string label;
        internal float seconds;

        // The first line's comment names the motion; each parameter line holds one value a frame.
        public static Live2DMotion loadMotion(byte[] mtn)
        {
            string[] lines = Encoding.UTF8.GetString(mtn).Split('\n').Select(l => l.Trim()).ToArray();
            float fps = float.Parse(lines.First(l => l.StartsWith("$fps=")).Substring(5), CultureInfo.InvariantCulture);
            int frames = lines.Where(l => l.Contains('=') && !l.StartsWith("$")).Max(l => l.Split(',').Length);
            return new Live2DMotion { label = lines[0].TrimStart('#', ' '), seconds = frames / fps };
        }
    }

    public class MotionQueueManager
    {
        Live2DMotion motion;
        float started;

        public void startMotion(Live2DMotion motion, bool autoDelete)
        {
            this.motion = motion;
            started = Time.time;
            Console.WriteLine("Live2D: motion " + motion.label + " starts");
        }

        public bool isFinished() => motion == null || Time.time - started >= motion.seconds;
        public void updateParam(Live2DModelUnity model) { }
    }
}
