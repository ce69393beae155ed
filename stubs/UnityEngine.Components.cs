// Stand-in for the Unity engine's built-in components: Camera and GL (the renderer's part that
// scripts see), Light, Renderer and Material, audio (a speaker that prints what plays), colliders
// with sphere triggers, Rigidbody, Canvas, RectTransform and Sprite. Plain, not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        Matrix4x4? customProjection;

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        public Matrix4x4 projectionMatrix
        {
            get { return customProjection ?? Matrix4x4.Perspective(fieldOfView, (float)Screen.width / Screen.height, nearClipPlane, farClipPlane); }
            set { customProjection = value; }
        }

        public void ResetProjectionMatrix()
        {
            customProjection = null;
        }

        /// <summary>The view follows the camera's transform, so there is nothing to reset.</summary>
        public void ResetWorldToCameraMatrix()
        {
        }

        /// <summary>Pixels from the bottom left through the current projection; z is the distance along the view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float[] clip = projectionMatrix.Multiply(new Vector3(local.x, local.y, -local.z));
            return new Vector3((clip[0] / clip[3] + 1) / 2 * Screen.width, (clip[1] / clip[3] + 1) / 2 * Screen.height, local.z);
        }
    }

    public static class GL
    {
        public static bool invertCulling { get; set; }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name = "Default-Material")
        {
            this.name = name;
        }
    }

    public class Renderer : Behaviour
    {
        Material instance;

        public Material sharedMaterial;

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (instance == null)
                    instance = sharedMaterial == null ? null : new Material(sharedMaterial.name + " (Instance)") { color = sharedMaterial.color };
                return instance;
            }
            set
            {
                instance = value;
                sharedMaterial = value;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>A placeholder clip: only its name.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    /// <summary>The speaker: a clip that starts playing prints a line naming it.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float panStereo;
        public float spatialBlend;
        public AudioRolloffMode rolloffMode;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (isPlaying)
                Debug.Log("[speaker] " + name + " plays " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null)
                Debug.Log("[speaker] " + name + " plays " + oneShot.name + (spatialBlend >= 1 ? " (3D)" : ""));
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    /// <summary>
    /// The physics step: enabled sphere colliders on active objects that overlap, at least one a
    /// trigger, send OnTriggerEnter when the overlap begins and OnTriggerExit when it ends to
    /// every component of both objects.
    /// </summary>
    public static class Physics
    {
        static HashSet<(SphereCollider, SphereCollider)> overlaps = new HashSet<(SphereCollider, SphereCollider)>();

        internal static void Clear()
        {
            overlaps.Clear();
        }

        internal static void Step()
        {
            List<SphereCollider> colliders = Host.Running().OfType<SphereCollider>().ToList();
            HashSet<(SphereCollider, SphereCollider)> now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    SphereCollider a = colliders[i], b = colliders[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger)
                        && Vector3.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius)
                        now.Add((a, b));
                }
            foreach ((SphereCollider a, SphereCollider b) in now.Where(p => !overlaps.Contains(p)))
                Trigger("OnTriggerEnter", a, b);
            foreach ((SphereCollider a, SphereCollider b) in overlaps.Where(p => !now.Contains(p) && p.Item1 && p.Item2 && p.Item1.Runs && p.Item2.Runs))
                Trigger("OnTriggerExit", a, b);
            overlaps = now;
        }

        static void Trigger(string message, Collider a, Collider b)
        {
            foreach (Component c in a.gameObject.components.ToList())
                Host.Send(c, message, b);
            foreach (Component c in b.gameObject.components.ToList())
                Host.Send(c, message, a);
        }
    }

    public class Canvas : Behaviour
    {
    }

    /// <summary>The transform of a UI object; made with new GameObject(name, typeof(RectTransform)).</summary>
    public class RectTransform : Transform
    {
    }

    /// <summary>A placeholder sprite: only its name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }
}
