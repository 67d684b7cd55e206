/*
 * Stand-in for the Unity engine's UI, events, scenes and event system (UnityEngine.UI,
 * UnityEngine.Events, UnityEngine.SceneManagement, UnityEngine.EventSystems, RectTransform), with
 * only the members that the game's scripts and the example call. Nothing is drawn: the example
 * prints what a screen would show.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RectTransform : Component
    {
        public Rect rect;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Holds the listeners that the scene builder wires, as the Unity editor does.
    /// </summary>
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                call();
            }
        }

        internal UnityEvent copy(Dictionary<object, object> copies)
        {
            var copy = new UnityEvent();
            foreach (UnityAction call in calls)
            {
                bool mapped = call.Target != null && copies.ContainsKey(call.Target);
                copy.calls.Add(mapped ? (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), copies[call.Target], call.Method) : call);
            }
            return copy;
        }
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
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Button : Component
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class ScrollRect : Component
    {
        /// <summary>
        /// Nothing scrolls by inertia here, so there is nothing to stop.
        /// </summary>
        public void StopMovement()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Replaces the scene's objects, all but those kept by DontDestroyOnLoad, with the builder's.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (GameObject gameObject in Host.objects.Where(g => !g.kept).ToArray())
            {
                Host.remove(gameObject);
            }
            Host.load(sceneBuildIndex);
        }

        public static bool UnloadScene(int sceneBuildIndex)
        {
            foreach (GameObject gameObject in Host.objects.Where(g => !g.kept && g.scene == sceneBuildIndex).ToArray())
            {
                Host.remove(gameObject);
            }
            return true;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new EventSystem();

        /// <summary>
        /// The host reaches UI by clicks, never by taps.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
    }
}

namespace UnityEngine.Networking
{
    /// <summary>
    /// AdManager names this namespace and uses nothing of it.
    /// </summary>
    class Namespace
    {
    }
}
