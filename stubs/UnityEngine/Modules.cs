// Stand-in for the Unity engine, not the engine: UI, pointer events and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    /// <summary>
    /// A click runs what the host wired to it
    /// </summary>
    public class Button : Component
    {
        public Action onClick;
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static Scene activeScene;

        /// <summary>
        /// The host registers what builds each scene
        /// </summary>
        public static void AddScene(string name, Action build) => builders[name] = build;

        public static Scene GetActiveScene() => activeScene;

        /// <summary>
        /// Destroys every object not kept, then builds the named scene
        /// </summary>
        public static void LoadScene(string name)
        {
            foreach (Transform root in Transform.roots.ToList().Where(root => !root.gameObject.kept))
                Object.Destroy(root.gameObject);
            activeScene.name = name;
            builders[name]();
        }
    }
}
