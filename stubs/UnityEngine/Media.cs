// Stands in for the Unity engine's sound, light, rendering and UI as data that the host reads back.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1, pitch = 1;

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public enum AudioReverbPreset
    {
        Off,
        Underwater
    }

    public class AudioReverbZone : Behaviour
    {
        public AudioReverbPreset reverbPreset;
    }

    public class Light : Behaviour
    {
        public float intensity = 1, shadowStrength = 1;
    }

    public static class RenderSettings
    {
        public static float fogDensity, ambientIntensity, reflectionIntensity;
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class LineRenderer : Component
    {
        public Color startColor, endColor;
        public float startWidth, endWidth;
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Returns the first camera on an active object, ignoring tag and enabled flag, whereas
        /// Unity's Camera.main wants an enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindAnyObjectByType<Camera>();
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
    }
}
