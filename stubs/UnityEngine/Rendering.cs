// Stand-in for Unity's rendering and media types: values are stored and read back, nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The copy constructor copies a material's property dictionaries, so a copy can change without
    /// touching its source. Renderer.OnCloned uses it to give each clone its own materials. Camera
    /// maps between world and screen points from orthographicSize, the screen aspect and its
    /// transform.
    /// </summary>
    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
        }

        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : default;
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) => floats.TryGetValue(property, out float f) ? f : 0f;
        public void SetTexture(string property, Texture value) { textures[property] = value; }
        public Texture GetTexture(string property) => textures.TryGetValue(property, out Texture t) ? t : null;

        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Renderer : Component
    {
        // The renderer's own array: materials[i].SetColor changes this renderer's material.
        public Material[] materials { get; set; } = new Material[0];
        /// <summary>
        /// This gives back materials[0] as it is, where Unity instantiates a copy for the renderer.
        /// An empty array throws.
        /// </summary>
        public Material material => materials[0];

        // Each clone gets its own copies of the materials.
        protected internal override void OnCloned() { materials = Array.ConvertAll(materials, m => new Material(m)); }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    // Only an orthographic projection is computed.
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((local.x / (orthographicSize * aspect) * 0.5f + 0.5f) * Screen.width,
                (local.y / orthographicSize * 0.5f + 0.5f) * Screen.height, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
                (position.y / Screen.height - 0.5f) * 2f * orthographicSize, position.z);
            return transform.rotation * local + transform.position;
        }
    }

    public class Animator : Behaviour
    {
        // Every trigger received, in order.
        internal readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying never turns false again here, while Unity clears it when the clip ends.
            isPlaying = true;
            Host.Print("[Sound] " + gameObject.name);
        }
    }
}
