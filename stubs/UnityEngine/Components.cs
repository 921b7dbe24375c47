// Stand-in for the Unity engine's built-in components. Rendering, animation and particles are
// plain: they keep the values set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds;
    }

    public class Material : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Color color = Color.white;
        public Material material;
        public Sprite sprite;
        /// <summary>
        /// A plain field here; in Unity, enabled comes from Renderer and switches drawing on or
        /// off.
        /// </summary>
        public bool enabled = true;
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        public float speed = 1;

        /// <summary>Stand-in only: the name of the state last played.</summary>
        public string CurrentStateName { get; private set; }

        public static int StringToHash(string name)
        {
            int hash = 17;
            // This hash is not Unity's, so its values differ from those the engine returns for the
            // same name.
            foreach (var ch in name) hash = unchecked(hash * 31 + ch);
            names[hash] = name;
            return hash;
        }

        public void Play(string stateName)
        {
            CurrentStateName = stateName;
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            CurrentStateName = names.TryGetValue(stateNameHash, out var name) ? name : stateNameHash.ToString();
        }
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = Vector2.zero;
        public Vector2 offset = Vector2.zero;

        public Bounds bounds
        {
            // Ignores the transform's rotation and scale, which Unity's collider bounds take into
            // account.
            get { return new Bounds(transform.position + (Vector3)offset, size); }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return System.Array.Find(FindObjectsOfType<Camera>(), c => c.enabled && c.tag == "MainCamera"); }
        }

        /// <summary>One world unit to a screen pixel, the screen's origin at the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + position;
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Image : Behaviour
    {
    }
}
