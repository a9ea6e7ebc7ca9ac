// Stand-in for Unity's built-in components and assets (Camera, Renderer, Light, Rigidbody, audio,
// particles, textures); no part of the game. Nothing is drawn or heard: each keeps the state scripts read.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera on an object named "MainCamera", else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object found in FindObjectsOfType(typeof(Camera)))
                {
                    Camera camera = (Camera)found;
                    if (!camera.enabled) continue;
                    if (camera.gameObject.name == "MainCamera") return camera;
                    if (first == null) first = camera;
                }
                return first;
            }
        }

        public static Camera mainCamera { get { return main; } }

        public float pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public float pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        private float HalfHeight(float depth)
        {
            return orthographic ? orthographicSize : depth * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        }

        /// <summary>Screen pixels from the bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeight(local.z);
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            return new Vector3((local.x / halfWidth + 1f) / 2f * pixelWidth, (local.y / halfHeight + 1f) / 2f * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeight(position.z);
            float halfWidth = halfHeight * pixelWidth / pixelHeight;
            Vector3 local = new Vector3((position.x / pixelWidth * 2f - 1f) * halfWidth, (position.y / pixelHeight * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>Records in the target texture the names of the renderers in view.</summary>
        public void Render()
        {
            if (targetTexture == null) return;
            targetTexture.Rendered.Clear();
            foreach (Object found in FindObjectsOfType(typeof(Renderer)))
            {
                Renderer r = (Renderer)found;
                Rect rect;
                if (r.enabled && EngineHost.ScreenRect(this, r.bounds, out rect)) targetTexture.Rendered.Add(r.gameObject.name);
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>The size of the mesh before scaling; the bounds follow the transform.</summary>
        public Vector3 size = Vector3.one;
        private Material instanceMaterial;

        public Material material
        {
            get { return instanceMaterial ?? (instanceMaterial = new Material()); }
            set { instanceMaterial = value; }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)));
            }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
    }

    public sealed class Light : Behaviour
    {
        public float intensity = 1f;
    }

    /// <summary>Integrates the forces added to it once per fixed step; turns only around z.</summary>
    public sealed class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        private Vector3 force;
        private float torque;

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            this.force += force;
            Vector3 arm = position - transform.TransformPoint(centerOfMass);
            torque += arm.x * force.y - arm.y * force.x;
        }

        internal void Integrate(float deltaTime)
        {
            velocity += force / mass * deltaTime;
            angularVelocity.z += torque / mass * deltaTime;
            transform.position += velocity * deltaTime;
            transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity.z * Mathf.Rad2Deg * deltaTime) * transform.rotation;
            force = Vector3.zero;
            torque = 0f;
        }
    }

    public sealed class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Plays nothing; isPlaying is true from Play until Stop or until the clip's length has passed.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        private bool playing;
        private float startTime;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Time.time - startTime < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }
    }

    public sealed class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public class Texture : Object
    {
        public int width;
        public int height;
        public FilterMode filterMode;
    }

    /// <summary>A blank placeholder image with a name and a size.</summary>
    public class Texture2D : Texture
    {
    }

    /// <summary>Holds the names of the renderers a camera last rendered into it.</summary>
    public sealed class RenderTexture : Texture
    {
        public readonly List<string> Rendered = new List<string>();
        public RenderTextureFormat format;
        public bool useMipMap;
        public bool isPowerOfTwo;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public bool Create() { return true; }

        public void Release()
        {
            Rendered.Clear();
        }
    }
}
