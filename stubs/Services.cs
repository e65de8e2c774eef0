// Stand-in for the Unity engine's services, components and UI, plainly, with only what the game
// calls. Not Unity's code; the host sets the screen, the platform, the layers and the input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public struct Touch
    {
        public int fingerId;
    }

    public static class Input
    {
        public static Vector2 mousePosition;
        internal static bool fire1Up;
        internal static Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;

        public static bool GetButtonUp(string buttonName) => buttonName == "Fire1" && fire1Up;

        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class LayerMask
    {
        /// <summary>The project's layer names by number, as its settings hold them.</summary>
        public static string[] layerNames = new string[32];

        public static int GetMask(params string[] names)
        {
            int mask = 0;
            foreach (string n in names)
                mask |= 1 << Array.IndexOf(layerNames, n);
            return mask;
        }
    }

    public static class Physics
    {
        /// <summary>Hits the horizontal plane at the height of each active object on the masked layers.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool hit = false;
            foreach (GameObject o in Engine.objects)
            {
                float d = (o.transform.position.y - ray.origin.y) / ray.direction.y;
                if (o.activeInHierarchy && (layerMask & 1 << o.layer) != 0 && d >= 0 && d <= maxDistance)
                {
                    maxDistance = d;
                    hitInfo.point = ray.origin + ray.direction * d;
                    hit = true;
                }
            }
            return hit;
        }
    }

    public class Camera : MonoBehaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => FindObjectOfType<Camera>();

        /// <summary>Looks straight down: screen x is world x, screen y is world z.</summary>
        public Ray ScreenPointToRay(Vector2 pos)
        {
            float unit = orthographicSize * 2 / Screen.height;
            Vector3 shift = new Vector3((pos.x - Screen.width / 2f) * unit, 0, (pos.y - Screen.height / 2f) * unit);
            return new Ray(transform.position + shift, new Vector3(0, -1, 0));
        }
    }

    /// <summary>A sphere of a radius around its object; every overlap is a trigger contact.</summary>
    public class Collider : Component
    {
        public float radius = 1f;
    }

    public class Animator : Component
    {
        public float speed = 1f;
        // Made on first use, so that the copies of a prefab do not share it.
        Dictionary<string, bool> bools;

        public void SetBool(string name, bool value) => (bools ??= new Dictionary<string, bool>())[name] = value;
        public bool GetBool(string name) => bools != null && bools.GetValueOrDefault(name);
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
        public Bounds bounds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Color color = new Color(1, 1, 1, 1);
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys all but the persistent objects, builds the scene, then wakes it.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.load(sceneBuildIndex);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();
        /// <summary>The pointer over the UI: -1 for the mouse, a finger's id for a touch, null for none.</summary>
        internal static int? pointerOverUI;

        public bool IsPointerOverGameObject(int pointerId = -1) => pointerOverUI == pointerId;
    }
}
