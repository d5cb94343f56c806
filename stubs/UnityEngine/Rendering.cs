// Stand-in for Unity's UnityEngine rendering types (no engine here): renderers, materials, sprites, camera, particles, canvas; values are kept, nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingOrder;
        bool m_Instanced;

        public bool enabled { get { return m_Enabled; } }

        /// <summary>World box at the transform's position (scale and rotation are not applied).</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>A renderer never given a material gets a default one, as a scene renderer always has one.</summary>
        public Material sharedMaterial
        {
            get { return m_Material ?? (m_Material = new Material("Default-Material")); }
        }

        /// <summary>This renderer's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Material = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    m_Instanced = true;
                }
                return m_Material;
            }
        }

        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }

        /// <summary>The sprite's box at the transform's position.</summary>
        public override Bounds bounds => m_Sprite == null ? base.bounds : new Bounds(transform.position + m_Sprite.bounds.center, m_Sprite.bounds.size);
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Shader properties are stored.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        internal Material(string name) { this.name = name; }
        public Material(Shader shader) : this(shader.name) { }

        public Material(Material source) : this(source.name)
        {
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
        }

        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public void SetColor(string name, Color value) => m_Colors[name] = value;
    }

    /// <summary>A sprite is its size: bounds centred on the pivot, one world unit a pixel.</summary>
    public sealed class Sprite : Object
    {
        readonly Bounds m_Bounds;

        internal Sprite(string name, Vector2 size)
        {
            this.name = name;
            m_Bounds = new Bounds(Vector3.zero, size);
        }

        public Bounds bounds => m_Bounds;
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged "MainCamera" in the scene.</summary>
        public static Camera main => EngineLoop.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>The screen's centre is the camera's position; a pixel is a world unit.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, 0);
    }

    public enum ParticleSystemSimulationSpace
    {
        Custom
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] ParticleSystemSimulationSpace m_SimulationSpace;
        [SerializeField] Transform m_CustomSimulationSpace;

        public MainModule main => new MainModule(this);

        public void Stop() { }

        /// <summary>A handle: setting a property changes the particle system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public ParticleSystemSimulationSpace simulationSpace
            {
                get { return m_System.m_SimulationSpace; }
                set { m_System.m_SimulationSpace = value; }
            }

            public Transform customSimulationSpace
            {
                get { return m_System.m_CustomSimulationSpace; }
                set { m_System.m_CustomSimulationSpace = value; }
            }
        }
    }

    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasRenderer : Component
    {
    }

    public sealed class Font : Object
    {
    }
}
