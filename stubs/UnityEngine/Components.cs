// A stand-in for the Unity engine: the built-in components and value types the game uses.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Holds the parameters the scene declares and the values set on them. Nothing is animated.
    /// </summary>
    public class Animator : Behaviour
    {
        public AnimatorControllerParameter[] parameters;
        private readonly Dictionary<string, bool> values = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            this.values[name] = value;
        }

        public void SetTrigger(string name)
        {
            this.values[name] = true;
        }

        /// <summary>
        /// Reads a bool, or whether a trigger was set.
        /// </summary>
        public bool GetBool(string name)
        {
            return this.values.TryGetValue(name, out var value) && value;
        }
    }

    public class AnimatorControllerParameter
    {
        public string name;
    }

    /// <summary>
    /// Records that it plays; no particles are drawn.
    /// </summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            this.isPlaying = true;
        }
    }

    /// <summary>
    /// Records whether it plays; no sound is made.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            this.isPlaying = true;
        }

        public void Stop()
        {
            this.isPlaying = false;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Sprite : Object
    {
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The camera whose object is tagged "MainCamera", or null.
        /// </summary>
        public static Camera main => Engine.Scene.OfType<Camera>().FirstOrDefault((camera) => camera.gameObject.CompareTag("MainCamera"));
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;

        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public override bool Equals(object other) => other is Vector3 vector && this == vector;

        public override int GetHashCode() => (this.x, this.y, this.z).GetHashCode();

        public override string ToString() => $"({this.x:0.00}, {this.y:0.00}, {this.z:0.00})";
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public const float PI = (float)System.Math.PI;

        public static float Min(float a, float b) => System.Math.Min(a, b);

        public static float Max(float a, float b) => System.Math.Max(a, b);

        public static float Cos(float f) => (float)System.Math.Cos(f);

        /// <summary>
        /// Moves toward the target over this frame as a critically damped spring that would settle
        /// in about smoothTime. A smoothTime of zero snaps to the target.
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            if (smoothTime <= 0)
            {
                currentVelocity = 0;
                return target;
            }
            // x'' = -w²x - 2wx' solved over the frame: x(t) = (x0 + (v0 + w·x0)·t)·e^(-wt).
            var omega = 2 / smoothTime;
            var t = Time.deltaTime;
            var offset = current - target;
            var slope = currentVelocity + omega * offset;
            var decay = (float)System.Math.Exp(-omega * t);
            currentVelocity = (currentVelocity - omega * slope * t) * decay;
            return target + (offset + slope * t) * decay;
        }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// A point drawn evenly from the sphere of radius 1.
        /// </summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do
                {
                    point = new Vector3(Next(), Next(), Next());
                }
                while (point.x * point.x + point.y * point.y + point.z * point.z > 1);
                return point;
            }
        }

        private static float Next() => (float)(generator.NextDouble() * 2 - 1);
    }
}

namespace UnityEngine.Audio
{
    /// <summary>
    /// Keeps the named parameters set on it; no sound is mixed.
    /// </summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            this.parameters[name] = value;
            return true;
        }

        /// <summary>
        /// False, with a value of 0, for a name never set.
        /// </summary>
        public bool GetFloat(string name, out float value)
        {
            return this.parameters.TryGetValue(name, out value);
        }
    }
}
