// A plain stand-in for Unity's engine: components that hold their values; nothing is simulated,
// animated or rendered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// The active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                return Engine.scene.Where(go => go.activeInHierarchy && go.tag == "MainCamera")
                    .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            }
        }

        // No projection: screen and world units are the same.
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// The state last played.
        /// </summary>
        public string stateName = "";

        public void Play(string stateName) { this.stateName = stateName; }

        public void Play(string stateName, int layer, float normalizedTime) { this.stateName = stateName; }

        public void StopPlayback() { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() { isPlaying = true; }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Collider2D otherCollider;

        public Collision2D(Collider2D collider, Collider2D otherCollider)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
        }

        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics2D
    {
        // No physics is simulated, so there is nothing to ignore.
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore) { }
    }

    public class Material
    {
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
        public Material material = new Material();
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>
        /// Set by the host for one frame.
        /// </summary>
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;

        public static int touchCount { get { return touches.Length; } }

        // This host has no mouse.
        public static bool GetMouseButtonDown(int button) { return false; }

        public static bool GetMouseButton(int button) { return false; }

        public static bool GetMouseButtonUp(int button) { return false; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Tilemaps
{
    public class Tilemap : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Scenes are built by the host; nothing here loads one.
        public static void LoadScene(string sceneName) { }
    }
}
