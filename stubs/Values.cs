// Stand-in del motor Unity: no es Unity. Valores, tiempo, pantalla, cámara, sonido, animación y PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public static readonly Vector2 zero = new Vector2(0, 0), right = new Vector2(1, 0), left = new Vector2(-1, 0),
            up = new Vector2(0, 1), down = new Vector2(0, -1);

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return Length(a - b) < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 v && this == v; }
        public override int GetHashCode() { return (x, y, z).GetHashCode(); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
            return a + (b - a) * Mathf.Clamp(t, 0, 1);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
            float distance = Length(target - current);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }

        private static float Length(Vector3 v) {
            return (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        }
    }

    public struct Quaternion {
        /// <summary>
        /// Left as the default struct with all four components zero, unlike Unity, where identity
        /// has w equal to 1.
        /// </summary>
        public static readonly Quaternion identity;
    }

    public struct Color {
        public float r, g, b, a;
        public static readonly Color white = new Color(1, 1, 1, 1), black = new Color(0, 0, 0, 1);

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf {
        public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
        public static float Abs(float value) { return Math.Abs(value); }
    }

    // Tiempo simulado: cada cuadro dura Engine.FrameTime, no el reloj de la máquina
    public static class Time {
        public static float deltaTime, realtimeSinceStartup, timeScale = 1, fixedDeltaTime = 0.02f;
    }

    public static class Screen {
        /// <summary>
        /// Fixed at 1280 by 720 here, while Unity reports the real screen or window size.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public class Camera : Component {
        public float orthographicSize = 5;

        public static Camera main {
            get { return GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>(); }
        }

        // Proyección ortográfica
        public Vector3 ScreenToWorldPoint(Vector3 point) {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 center = transform.position;
            return new Vector3(center.x + (point.x - Screen.width / 2f) * unit, center.y + (point.y - Screen.height / 2f) * unit, point.z);
        }
    }

    public class Sprite : Object {
    }

    public class AudioSource : Component {
        public bool mute;
        public bool isPlaying { get; private set; } = true;     // Suena desde el inicio

        public void Stop() {
            isPlaying = false;
        }
    }

    public class Animator : Component {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object value) ? (float)value : 0; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object value) && (bool)value; }
    }

    public static class Debug {
        public static void Log(object message) {
            // Writes to standard output, where Console.SetOut can capture it, unlike Unity, which
            // logs to its own console and log file.
            Console.WriteLine(message);
        }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application {
        /// <summary>
        /// Always LinuxPlayer here, whatever the machine, while Unity reports the platform it is
        /// running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute {
    }

    // Datos guardados en un archivo; se escriben con Save y al terminar el programa, como Unity al salir
    public static class PlayerPrefs {
        private static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values {
            get {
                if (values == null) {
                    values = File.Exists(path)
                        ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                    AppDomain.CurrentDomain.ProcessExit += (sender, e) => Save();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out int value) ? value : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save() {
            File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
        }
    }
}
