// Stand-in for Unity's engine: cameras, renderers, materials, textures and the other drawing types.
// Nothing is drawn; each keeps the values set on it.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();

        public Camera() { lock (all) all.Add(this); }

        // Like Unity: the first enabled camera tagged "MainCamera" on an active object.
        public static Camera main
        {
            get
            {
                lock (all)
                {
                    all.RemoveAll(c => c == null);
                    foreach (Camera c in all)
                    {
                        if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                    }
                }
                return null;
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public float aspect => (float)Screen.width / Screen.height;

        // Half the height of the view at distance z in front of the camera.
        float HalfHeight(float z) => orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // Viewport: (0,0) bottom left, (1,1) top right, z the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = HalfHeight(local.z);
            return new Vector3(0.5f + local.x / (2f * half * aspect), 0.5f + local.y / (2f * half), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float half = HalfHeight(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * half * aspect, (position.y - 0.5f) * 2f * half, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Renderer : Component
    {
        // The copy of the shared material that this renderer owns. Not copied by Instantiate: a copy
        // reads the shared material and makes its own, as in Unity.
        [NonSerialized] Material owned;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get; set; }

        // Like Unity, reading material gives this renderer its own copy of the shared material, made
        // once per material set. A renderer of a prefab that is not here has a blank material, as the
        // prefab would have held one.
        public Material material
        {
            get
            {
                if (sharedMaterial == null) sharedMaterial = new Material { name = gameObject.name };
                if (!ReferenceEquals(sharedMaterial, owned))
                {
                    owned = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    sharedMaterial = owned;
                }
                return owned;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        // Immutable maps, so that a copy made by Instantiate (a member-wise clone) never shares changes.
        ImmutableDictionary<string, Color> colors = ImmutableDictionary<string, Color>.Empty;
        ImmutableDictionary<string, float> floats = ImmutableDictionary<string, float>.Empty;

        // A material with no shader here: it has the main colour (white) and what is set on it.
        public Material() { colors = colors.SetItem("_Color", Color.white); }

        public Material(Material source)
        {
            name = source.name;
            colors = source.colors;
            floats = source.floats;
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public bool HasProperty(string name) => colors.ContainsKey(name) || floats.ContainsKey(name);
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
        public void SetColor(string name, Color value) => colors = colors.SetItem(name, value);
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
        public void SetFloat(string name, float value) => floats = floats.SetItem(name, value);
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class ParticleSystem : Component { }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogStartDistance { get; set; } = 0f;
        public static float fogEndDistance { get; set; } = 300f;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GUI
    {
        // No immediate-mode GUI is drawn, so no button is ever pressed.
        public static bool Button(Rect position, string text) => false;
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight,
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 4,
    }
}
