// Part of the plain stand-in for the Unity engine: the UI members and the scene loading that the
// scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
    public class Text : Component {
        public string text;
    }

    public class Button : Component {
        public bool interactable = true;
        public Action onClick;
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        // The host registers each scene under its name, as code that builds it.
        public static Dictionary<string, Action> Scenes = new();

        public static void LoadScene(string sceneName) {
            if (!Scenes.TryGetValue(sceneName, out var build)) {
                Console.Error.WriteLine($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            GameObject.All.RemoveAll(o => !o.Kept);
            build();
        }
    }
}
