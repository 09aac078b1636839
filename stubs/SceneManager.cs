// A stand-in of Unity's UnityEngine.SceneManagement, not Unity itself: the host registers its scene under a name
// with AddScene, and a scene that LoadScene asks for is built anew at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string active;
        static string pending;

        public static void AddScene(string name, Action build) => scenes[name] = build;

        public static void LoadScene(string sceneName) => pending = sceneName;

        public static Scene GetActiveScene() => new Scene { name = active };

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            Engine.objects.ForEach(o => o.destroyed = true);
            Engine.objects.Clear();
            active = pending;
            pending = null;
            Engine.loading = true;
            // A name never added throws here, where Unity logs an error.
            scenes[active]();
            Engine.loading = false;
        }
    }
}
