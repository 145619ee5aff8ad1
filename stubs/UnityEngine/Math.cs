// Plain stand-in for the Unity engine: vectors, rotation about Z, Mathf, Color, Rect, Random, Debug.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);

        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 one => new Vector2(1f, 1f);
        public static Vector2 up => new Vector2(0f, 1f);
        public static Vector2 down => new Vector2(0f, -1f);
        public static Vector2 left => new Vector2(-1f, 0f);
        public static Vector2 right => new Vector2(1f, 0f);

        public float sqrMagnitude => x * x + y * y;
        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        public void Set(float newX, float newY) => (x, y) = (newX, newY);

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static float Angle(Vector2 from, Vector2 to)
        {
            double denominator = Math.Sqrt((double)from.sqrMagnitude * to.sqrMagnitude);
            if (denominator < 1e-15)
                return 0f;
            double cos = Math.Clamp((from.x * to.x + from.y * to.y) / denominator, -1.0, 1.0);
            return (float)(Math.Acos(cos) * Mathf.Rad2Deg);
        }

        public static float SignedAngle(Vector2 from, Vector2 to) => Angle(from, to) * (from.x * to.y - from.y * to.x >= 0f ? 1f : -1f);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);

        // Approximate, as in Unity, so a velocity that is nearly zero compares equal to zero.
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override bool Equals(object other) => other is Vector2 v && x == v.x && y == v.y;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0f) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    /// <summary>
    /// A rotation about the Z axis only, kept as degrees: the game is flat, so Euler's X and Y
    /// are ignored.
    /// </summary>
    public struct Quaternion
    {
        internal float angle;

        internal Quaternion(float angle) => this.angle = angle;

        public static Quaternion identity => new Quaternion(0f);
        public static Quaternion Euler(float x, float y, float z) => new Quaternion(z);
        public static Quaternion Euler(Vector3 euler) => new Quaternion(euler.z);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.angle);

        public Vector3 eulerAngles => new Vector3(0f, 0f, Mathf.Repeat(angle, 360f));

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.angle + b.angle);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Mathf.CosSin(q.angle, out double c, out double s);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) => (this.x, this.y, this.width, this.height) = (x, y, width, height);

        public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);

        public Vector2 position
        {
            get { return new Vector2(x, y); }
            set { (x, y) = (value.x, value.y); }
        }

        public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public static Color white => new Color(1f, 1f, 1f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;

        // Math.Round takes halves to even, as Unity's Mathf.Round does.
        public static float Round(float f) => (float)Math.Round(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);

        // Exact at multiples of 90 degrees, so grid positions stay whole after a rotation.
        internal static void CosSin(float degrees, out double c, out double s)
        {
            double d = degrees % 360.0 + (degrees < 0f ? 360.0 : 0.0);
            (c, s) = d switch
            {
                0.0 or 360.0 => (1.0, 0.0),
                90.0 => (0.0, 1.0),
                180.0 => (-1.0, 0.0),
                270.0 => (0.0, -1.0),
                _ => (Math.Cos(d * Math.PI / 180.0), Math.Sin(d * Math.PI / 180.0)),
            };
        }
    }

    // Seeded, so runs repeat; the host reseeds on reset.
    public static class Random
    {
        /// <summary>
        /// Every run starts from this fixed seed until InitState is called, whereas Unity begins
        /// each run from a seed that differs between runs.
        /// </summary>
        internal const int DefaultSeed = 12345;
        static System.Random generator = new System.Random(DefaultSeed);

        public static void InitState(int seed) => generator = new System.Random(seed);

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : generator.Next(minInclusive, maxExclusive);

        /// <summary>
        /// Results run from minInclusive up to but not including maxInclusive, because NextDouble
        /// stays below 1. Unity's float Range can also return maxInclusive.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        /// <summary>
        /// These methods write only to standard error, not to Unity's console or player log.
        /// LogException also keeps the exception in EngineHost.Exceptions.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        public static void LogException(Exception exception)
        {
            EngineHost.Exceptions.Add(exception);
            Console.Error.WriteLine("Exception: " + exception);
        }
    }
}
