// Plain stand-in for Unity's UI, TextMeshPro, scene and input packages: only the members that the
// scripts, the host and the tests call.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Dropdown : MonoBehaviour
    {
        public int value;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;

        // Unloads the loaded scene's objects and makes the named scene the active one.
        public static void LoadScene(string sceneName)
        {
            GameObject.scene.Clear();
            active.name = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }
    }
}

namespace UnityEngine.InputSystem
{
    // Sends an action (Fire, Extra) to its object as the On<Action> message, as Unity's does with
    // Send Messages.
    public class PlayerInput : MonoBehaviour
    {
        public void SendAction(string actionName)
        {
            gameObject.SendMessage("On" + actionName);
        }
    }
}
