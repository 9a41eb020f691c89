// Plain stand-in for the Unity engine, which these machines lack: only the members that the scripts,
// the host and the tests call, named and behaving as in Unity.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        // The loaded scene's objects; SceneManager.LoadScene empties it.
        internal static List<GameObject> scene = new List<GameObject>();

        public string name;
        public string tag = "Untagged";
        public Transform transform;
        List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// Includes components on inactive children, unlike Unity, whose default call skips them.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = components.OfType<T>().ToList();
            foreach (Transform child in transform.children)
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }

        // Calls the method, public or private, on each of the object's components.
        public void SendMessage(string methodName)
        {
            foreach (Component component in components.ToArray())
            {
                Call(component, methodName);
            }
        }

        static void Call(Component component, string methodName)
        {
            MethodInfo method = component.GetType().GetMethod(methodName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes);
            if (method != null)
            {
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        /// <summary>
        /// A tag that was never defined simply matches nothing here, where Unity throws; and only
        /// activeSelf is checked, so objects under an inactive parent are still found, unlike
        /// Unity.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return scene.Where(o => o.activeSelf && o.tag == tag).ToArray();
        }
    }

    public class Component
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string name
        {
            get { return gameObject.name; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// Never detaches the child from an earlier parent and throws on null, unlike Unity, which
        /// moves the child and takes null as no parent.
        /// </summary>
        public void SetParent(Transform parent)
        {
            parent.children.Add(this);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Quaternion
    {
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;

        /// <summary>
        /// Does nothing here, while Unity's sets the trigger parameter on the animator.
        /// </summary>
        public void SetTrigger(string name)
        {
        }

        public void ResetTrigger(string name)
        {
        }
    }

    public class SkinnedMeshRenderer : Component
    {
    }

    // Kept in a file in the working folder, so what one run saves the next one reads.
    public static class PlayerPrefs
    {
        const string path = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = File.Exists(path)
                        ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            string value;
            return Prefs.TryGetValue(key, out value) ? value : "";
        }

        public static int GetInt(string key)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : 0;
        }

        /// <summary>
        /// Writes the whole file on every set, whereas Unity writes prefs to disk on Save or on
        /// quitting.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            File.WriteAllLines(path, Prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            File.Delete(path);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        // Both bounds inclusive, taken in either order.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * random.Next(1000001) / 1000000f;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible;
    }
}
