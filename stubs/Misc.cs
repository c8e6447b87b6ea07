// Stand-in for the Unity engine API, not the engine: sound, particles, art, saved settings, camera, GUI and input.
// Nothing is rendered or played: art is a blank placeholder with a name, and what would be shown or heard is recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play() { played.Add(clip); }
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class MeshFilter : Component { }

    // Se guardan solo en memoria
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string GetString(string key) { return values.TryGetValue(key, out string value) ? value : ""; }
        public static void SetString(string key, string value) { values[key] = value; }
    }

    public class Camera : Component
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
                return camera != null ? camera.GetComponent<Camera>() : null;
            }
        }

        // Proyección de cámara estenopeica sobre la pantalla
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float focal = Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector3(Screen.width / 2f + local.x / local.z * focal, Screen.height / 2f + local.y / local.z * focal, local.z);
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class GUI
    {
        public static Color color = Color.white;

        // Lo dibujado en el frame actual, para que lo lea el anfitrión
        public static readonly List<(Rect rect, Texture texture, Color color)> drawn = new List<(Rect, Texture, Color)>();

        public static void DrawTexture(Rect position, Texture image) { drawn.Add((position, image, color)); }
    }

    public enum KeyCode { A, D, S, W, X, Z, UpArrow, DownArrow, RightArrow, LeftArrow }

    public static class Input
    {
        // Teclas pulsadas en este frame: las pone el anfitrión
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

        internal static void EndFrame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }

        // -1, 0 o 1 según las flechas y A/D, W/S
        public static float GetAxis(string axisName)
        {
            bool horizontal = axisName == "Horizontal";
            return Axis(horizontal ? KeyCode.RightArrow : KeyCode.UpArrow, horizontal ? KeyCode.D : KeyCode.W)
                 - Axis(horizontal ? KeyCode.LeftArrow : KeyCode.DownArrow, horizontal ? KeyCode.A : KeyCode.S);
        }

        static float Axis(KeyCode arrow, KeyCode letter) { return GetKey(arrow) || GetKey(letter) ? 1f : 0f; }
    }
}
