// Stand-in for the Unity engine (not the engine's code): logging, the OnGUI labels, renderers and
// sound, written from the game's calls. The clips played are kept for the host to show.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Log lines go to standard error, so that standard output keeps the screen.</summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("ERROR " + message);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUILayout
    {
        /// <summary>What OnGUI drew this frame, for the host to show.</summary>
        public static readonly List<string> labels = new List<string>();
        public static void Label(string text, GUIStyle style) => labels.Add(text);
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The clips played since the host last showed them.</summary>
        public static readonly List<string> played = new List<string>();
        public bool mute;
        public void PlayOneShot(AudioClip clip)
        {
            if (!mute) played.Add(clip.name);
        }
    }
}
