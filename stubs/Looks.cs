// Stand-in for the engine (not Unity): sprites, renderers, materials and the animator hold state only; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// The texture, rect and pivot are ignored here, unlike Unity, whose sprite keeps them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        public Material(Shader shader) => name = shader == null ? "" : shader.name;
        public Material(Material source) : this((Shader)null)
        {
            name = source.name;
            foreach (var v in source.vectors) vectors[v.Key] = v.Value;
        }
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out var v) ? v : default;
    }

    public class Renderer : Behaviour
    {
        public Material sharedMaterial;
        public int sortingOrder;
        bool ownMaterial;

        /// <summary>The renderer's own copy, made on first use.</summary>
        public Material material
        {
            get
            {
                // Unity adds " (Instance)" to the name of the copied material, but this copy keeps
                // the source's name unchanged.
                if (!ownMaterial) sharedMaterial = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial);
                ownMaterial = true;
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public Vector2 size = Vector2.one;
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length) System.Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }
    }

    public struct AnimatorStateInfo
    {
        public float length;
        public int fullPathHash;
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>Host side: the length in seconds of the current state's clip, as the scene sets it.</summary>
        public float stateLength = 1;
        int stateHash;
        float stateTime;
        public float speed { get; set; } = 1;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        /// <summary>
        /// The layerIndex is ignored, and normalizedTime stays at the value last given to Play,
        /// while Unity advances it as the state plays.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { length = stateLength, fullPathHash = stateHash, normalizedTime = stateTime };
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            stateHash = stateNameHash;
            stateTime = normalizedTime;
        }
    }
}
