// Stand-ins for Unity's audio, mesh, material and camera classes (UnityEngine): they keep their
// state but have no output device; an AudioSource's playing state and time follow the clock.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = (float)lengthSamples / frequency;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        float startTime;
        float startOffset;
        bool playing;

        public AudioClip clip;
        public float volume = 1.0f;
        public float pitch = 1.0f;
        public bool loop;
        public int priority = 128;
        public bool playOnAwake = true;

        public bool isPlaying
        {
            get
            {
                if (playing && !loop && (clip == null || time >= clip.length)) playing = false;
                return playing;
            }
        }

        public float time
        {
            get
            {
                if (!playing) return startOffset;
                float t = startOffset + (Time.time - startTime) * Math.Abs(pitch);
                if (clip != null && clip.length > 0) t = loop ? t % clip.length : Math.Min(t, clip.length);
                return t;
            }
            set
            {
                startOffset = value;
                startTime = Time.time;
            }
        }

        public void Play()
        {
            startTime = Time.time;
            playing = true;
        }

        public void Stop()
        {
            playing = false;
            startOffset = 0;
        }

        /// <summary>
        /// The body is empty, so no sound plays and no object appears. Unity instead creates a
        /// temporary GameObject with an AudioSource at the position, plays the clip there and
        /// destroys that object when the clip ends.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class Texture : Object
    {
        /// <summary>
        /// A texture reports 256 x 256 here unless these fields are set. Unity reports the size of
        /// the image the texture holds.
        /// </summary>
        public int width = 256;
        public int height = 256;
        public Vector2 texelSize { get { return new Vector2(1.0f / width, 1.0f / height); } }
    }

    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> floats = new System.Collections.Generic.Dictionary<string, float>();
        public Texture mainTexture;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            foreach (var pair in source.floats) floats[pair.Key] = pair.Value;
        }

        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Vector2[] uv2 = new Vector2[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        /// <summary>
        /// In this stub, sharedMesh and mesh are the same field, so changing one changes the other.
        /// In Unity, reading mesh gives the filter its own copy of the shared mesh.
        /// </summary>
        public Mesh sharedMesh { get { return mesh; } }
    }

    public class Renderer : Component
    {
        Material shared;
        bool ownCopy;

        public bool enabled = true;
        public bool castShadows = true;
        public bool receiveShadows = true;

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; ownCopy = false; }
        }

        /// <summary>Reading it gives the renderer its own copy of the material, once.</summary>
        public Material material
        {
            get
            {
                if (shared != null && !ownCopy)
                {
                    shared = new Material(shared);
                    ownCopy = true;
                }
                return shared;
            }
            set { shared = value; ownCopy = false; }
        }
    }

    public class MeshRenderer : Renderer { }

    /// <summary>Perspective camera (60 degrees vertical) over the 1280 x 720 screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60.0f;
        public float[] layerCullDistances = new float[32];
        public bool layerCullSpherical;

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            float x = (position.x / Screen.width * 2.0f - 1.0f) * tanHalf * aspect;
            float y = (position.y / Screen.height * 2.0f - 1.0f) * tanHalf;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1.0f));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            float z = local.z == 0 ? 1e-5f : local.z;
            float x = (local.x / z / (tanHalf * aspect) + 1.0f) * 0.5f * Screen.width;
            float y = (local.y / z / tanHalf + 1.0f) * 0.5f * Screen.height;
            return new Vector3(x, y, local.z);
        }
    }
}
