// Stand-in for UnityEngine's rendering, audio, animation and particle classes: plain holders of what the game sets; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        public Material() { }

        public Material(Material source)
        {
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }
    }

    public class Renderer : Component
    {
        [NonSerialized] bool enabledFlag = true;
        Material[] mats = { new Material() };

        public bool enabled { get => enabledFlag; set => enabledFlag = value; }

        /// <summary>
        /// Unity's Renderer.material gives this renderer its own copy of a shared material on first
        /// access; this stub returns the stored instance itself, and only AfterClone makes copies,
        /// once per Instantiate.
        /// </summary>
        public Material material { get => mats[0]; set => mats[0] = value; }

        public Material[] materials { get => mats; set => mats = value; }

        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        internal override void AfterClone()
        {
            for (int i = 0; i < mats.Length; i++) mats[i] = mats[i] == null ? null : new Material(mats[i]);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.AllComponents())
                    if (c is Camera cam && cam.isActiveAndEnabled && cam.tag == "MainCamera") return cam;
                return null;
            }
        }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public static class GUI
    {
        /// <summary>The text of the last label drawn.</summary>
        public static string lastLabel { get; private set; }

        public static void Label(Rect position, string text, GUIStyle style) => lastLabel = text;
    }

    public class AudioClip : Object
    {
        public float length { get; set; }

        /// <summary>A blank clip: the stand-in plays nothing.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>A blank clip plays for its length; a looping one until stopped.</summary>
        public bool isPlaying => startedAt >= 0 && (loop || clip == null || Time.unscaledTime - startedAt < clip.length);

        public void Play() => startedAt = Time.unscaledTime;

        public void Stop() => startedAt = -1f;

        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;

        public AudioClip lastOneShot { get; private set; }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Stores parameters and the state asked for; plays no clips. The host sends a clip's events.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        /// <summary>
        /// In Unity a trigger resets itself when a transition consumes it; here nothing consumes
        /// it, so it stays true until ResetTrigger is called.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;

        /// <summary>
        /// Unity's Animator.Update advances the state machine by deltaTime; in this stub it changes
        /// nothing.
        /// </summary>
        public void Update(float deltaTime) { }
    }

    public class ParticleSystem : Component
    {
        bool playing = true;
        bool paused;

        public bool isPlaying => playing && !paused && owner.activeInHierarchy;

        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public bool loop { get; set; } = true;
        public float startRotation { get; set; }

        internal bool emissionEnabled = true;
        internal Vector3 shapeBox = Vector3.one;

        public void Play()
        {
            playing = true;
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        public void Pause()
        {
            paused = true;
        }


        public struct EmissionModule
        {
            readonly ParticleSystem ps;

            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;

            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }

            public Vector3 box { get => ps.shapeBox; set => ps.shapeBox = value; }
        }
    }
}
