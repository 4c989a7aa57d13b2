// Stand-in for the Unity engine: plain records of what would be drawn or heard (sprites,
// materials, renderers, text, particles, sounds, animations) and WWW for local files. Nothing is
// rendered or played; sounds and animation states only keep their time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        internal Rect rect;
        internal float pixelsPerUnit;

        /// <summary>
        /// The pivot argument is dropped here, so bounds act as if every sprite were centred on its
        /// position. Unity keeps the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Vector2 mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset;
    }

    public class TextAsset : Object { }

    public class Renderer : Behaviour
    {
        public Material sharedMaterial;
        public int sortingOrder;
        bool ownMaterial;

        /// <summary>The first read gives the renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    // The copy is named with "(Clone)" here, while Unity names a renderer's own
                    // material copy with "(Instance)".
                    sharedMaterial = sharedMaterial == null ? new Material() : Instantiate(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public Bounds bounds => new Bounds(transform.position, sprite == null ? Vector3.zero : Vector3.Scale(sprite.rect.size / sprite.pixelsPerUnit, transform.lossyScale));
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class ParticleSystem : Component
    {
        public int particleCount;
        public bool isPlaying;

        /// <summary>
        /// The count only grows, because particles never die here. Unity's count drops as their
        /// lifetimes end.
        /// </summary>
        public void Emit(int count) => particleCount += count;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>Playing while a clip it played, one-shots included, is within its length and it is not paused.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        double end, left;
        bool paused;

        public bool isPlaying => !paused && Engine.time < end;

        public void Play()
        {
            paused = false;
            end = clip == null ? 0 : Engine.time + clip.length;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
                end = Math.Max(isPlaying ? end : 0, Engine.time + oneShot.length);
        }

        public void Pause()
        {
            if (paused)
                return;
            left = end - Engine.time;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused)
                return;
            end = Engine.time + left;
            paused = false;
        }

        public void Stop()
        {
            paused = false;
            end = 0;
        }
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Keeps its parameters and the played state; a state the host's part added ends after its length.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string state;
        readonly Dictionary<string, (float length, StateMachineBehaviour[] behaviours)> states = new Dictionary<string, (float, StateMachineBehaviour[])>();
        float stateTime;

        public void AddState(string name, float length, params StateMachineBehaviour[] behaviours) => states[name] = (length, behaviours);

        public void Play(string stateName)
        {
            state = stateName;
            stateTime = 0;
        }

        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;

        void Update()
        {
            if (state == null || !states.TryGetValue(state, out var s) || (stateTime += Time.deltaTime) < s.length)
                return;
            state = null;
            foreach (StateMachineBehaviour b in s.behaviours)
                b.OnStateExit(this, new AnimatorStateInfo(), 0);
        }
    }

    internal struct Keyframe
    {
        public float time, value;
        internal Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Straight between its keys, flat before the first and after the last.</summary>
    public class AnimationCurve
    {
        readonly Keyframe[] keys;

        internal AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }

    /// <summary>Reads a file path or a file:// address at once; a PNG gives a texture of its size.</summary>
    public class WWW : CustomYieldInstruction
    {
        readonly string path;
        readonly byte[] bytes;

        public WWW(string url)
        {
            path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            // A missing file or a web address throws here at once. Unity's WWW fetches web
            // addresses and reports failures through its error property.
            bytes = File.ReadAllBytes(path);
        }

        public override bool keepWaiting => false;
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D texture => new Texture2D(BigEndian(16), BigEndian(20)) { name = Path.GetFileNameWithoutExtension(path) };

        int BigEndian(int at) => bytes.Length < at + 4 ? 8 : bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
    }
}
