// Stand-in for Unity's components and assets (rendering, physics, animation, audio) and inspector attributes.
// Nothing is rendered, simulated or played: each keeps what the scripts set, for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        readonly Color[] pixels;
        readonly int width;

        public Texture2D(int width, int height)
        {
            this.width = width;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public Color GetPixel(int x, int y) => pixels[y * width + x];

        public void Apply()
        {
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        /// <summary>The renderer that this copy was made for through Renderer.material, if any.</summary>
        internal Renderer owner;

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;

        /// <summary>A copy for one renderer that holds its own values, floats included.</summary>
        internal Material copyFor(Renderer renderer)
        {
            Material copy = new Material { name = name, mainTexture = mainTexture, mainTextureOffset = mainTextureOffset, owner = renderer };
            foreach (KeyValuePair<string, float> pair in floats)
            {
                copy.floats[pair.Key] = pair.Value;
            }
            return copy;
        }
    }

    public class Renderer : Component
    {
        /// <summary>What the renderer draws with, as the scene assigns it. Other renderers may share it.</summary>
        public Material sharedMaterial;
        public bool enabled = true;

        /// <summary>Reading gives the renderer its own copy of what it draws with, and it draws with that copy from then on.</summary>
        public Material material
        {
            get
            {
                if (sharedMaterial != null && sharedMaterial.owner != this)
                {
                    sharedMaterial = sharedMaterial.copyFor(this);
                }
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotationX = 16,
        FreezeRotationY = 32
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        bool sleeping;

        /// <summary>The torque added so far, in the body's own axes; a kinematic body takes none.</summary>
        public Vector3 relativeTorque { get; private set; }

        public void WakeUp() => sleeping = false;
        public void Sleep() => sleeping = true;
        public bool IsSleeping() => sleeping;

        public void AddRelativeTorque(float x, float y, float z)
        {
            if (!isKinematic)
            {
                relativeTorque += new Vector3(x, y, z);
                sleeping = false;
            }
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Every clip played, in order.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }
}
