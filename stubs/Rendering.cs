// Stand-in for Unity, TextMeshPro and the Universal Render Pipeline written for this project, not
// their code. Nothing is drawn or heard: these keep the values that the scripts set and read, give
// the cameras' views for OnBecameInvisible, and time the audio clips.
using System;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object { }

    public class Renderer : Component
    {
        public Material material;
        [NonSerialized] private bool seen;

        /// <summary>A rendered object that leaves every camera's view gets OnBecameInvisible once.</summary>
        internal static void CheckVisibility()
        {
            var cameras = PlayerLoop.Live<Camera>();
            foreach (var r in PlayerLoop.Live<Renderer>())
            {
                Vector3 p = r.transform.position;
                bool inView = cameras.Any(c => c.Sees(p));
                if (r.seen && !inView)
                    foreach (var mb in r.gameObject.components.OfType<MonoBehaviour>().ToList())
                        PlayerLoop.Call(mb, "OnBecameInvisible");
                r.seen = inView;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        internal bool Sees(Vector3 p)
        {
            Vector3 c = transform.position;
            // The view's width uses a fixed 16:9 aspect, and only the transform's position is
            // tested. Unity instead uses the camera's own aspect and the renderer's bounds.
            return Math.Abs(p.x - c.x) <= orthographicSize * 16 / 9f && Math.Abs(p.y - c.y) <= orthographicSize;
        }
    }

    public class ParticleSystem : Component
    {
        public bool playOnAwake = true;
        [NonSerialized] private bool? playing;
        public bool isPlaying => playing ?? playOnAwake;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1, volume = 1;
        public bool loop;
        [NonSerialized] private double startedAt = double.NaN;

        public void Play() { startedAt = Time.timeValue; }
        public void Stop() { startedAt = double.NaN; }

        /// <summary>
        /// Pitch is ignored here, and the clip's timing follows scaled time, so at timeScale 0 a
        /// clip never ends. In Unity, pitch changes the playback rate and audio ignores timeScale.
        /// </summary>
        public bool isPlaying =>
            !double.IsNaN(startedAt) && clip != null && (loop || Time.timeValue - startedAt < clip.length);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        float fill = 1;
        public float fillAmount { get => fill; set => fill = Math.Clamp(value, 0f, 1f); }
    }

    public class RawImage : Behaviour
    {
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }
}

namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.Object { }

    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
        public TMP_FontAsset font;
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour { }

    public class VolumeComponent : Object { }

    public class ClampedFloatParameter
    {
        public float value;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class ColorAdjustments : VolumeComponent
    {
        public ClampedFloatParameter saturation = new ClampedFloatParameter();
    }

    public class Vignette : VolumeComponent { }
}
