// A plain stand-in for the Unity engine: rendering, camera, particles, audio, animation and lights only keep their values.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
        public Sprite sprite;
    }

    // An orthographic camera on a 1920x1080 screen.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = 1080 / (2 * orthographicSize);
            // Camera rotation and the real screen size are ignored here, unlike Unity.
            return new Vector3((position.x - transform.position.x) * pixelsPerUnit + 960, (position.y - transform.position.y) * pixelsPerUnit + 540, position.z);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public MinMaxGradient startColor;
        public float startSize = 1;
        public int maxParticles = 1000;
        public Vector3 shapeRotation, shapePosition;

        public MainModule main => new MainModule { system = this };
        public ShapeModule shape => new ShapeModule { system = this };

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public struct MinMaxGradient
        {
            public Color colorMin, colorMax;
            public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; }
        }

        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxGradient startColor { get => system.startColor; set => system.startColor = value; }
            public float startSize { get => system.startSize; set => system.startSize = value; }
            public int maxParticles { get => system.maxParticles; set => system.maxParticles = value; }
        }

        public struct ShapeModule
        {
            internal ParticleSystem system;
            public Vector3 rotation { get => system.shapeRotation; set => system.shapeRotation = value; }
            public Vector3 position { get => system.shapePosition; set => system.shapePosition = value; }
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        /// <summary>
        /// Play does nothing here; Unity's AudioSource.Play plays the assigned clip.
        /// </summary>
        public void Play() { }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
    }

    // Two colours, from 0 to 1.
    public class Gradient
    {
        public Color startColor, endColor;

        /// <summary>
        /// Unity's Gradient is built from colour and alpha keys; this one only blends two colours
        /// in a straight line.
        /// </summary>
        public Color Evaluate(float time)
        {
            float t = Mathf.Clamp01(time);
            return startColor + new Color((endColor.r - startColor.r) * t, (endColor.g - startColor.g) * t, (endColor.b - startColor.b) * t, (endColor.a - startColor.a) * t);
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float shapeLightFalloffSize = 1;
    }
}
