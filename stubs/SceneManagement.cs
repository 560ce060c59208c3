// Stand-in for Unity written for this project, not Unity's code: scenes that the host registers by
// name and build index with the code that builds them, as a scene file would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly List<(Scene scene, Action build)> scenes = new List<(Scene, Action)>();
        private static Scene active = new Scene { buildIndex = -1 };
        private static Scene? pending;

        /// <summary>Host: registers a scene and the code that builds its objects.</summary>
        public static void AddScene(string name, int buildIndex, Action build) =>
            scenes.Add((new Scene { name = name, buildIndex = buildIndex }, build));

        internal static void Reset()
        {
            scenes.Clear();
            active = new Scene { buildIndex = -1 };
            pending = null;
        }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int buildIndex) => Load(scenes.Single(s => s.scene.buildIndex == buildIndex).scene);

        public static void LoadScene(string name) => Load(scenes.Single(s => s.scene.name == name).scene);

        /// <summary>Takes effect at the end of the frame; from the host, outside a frame, at once.</summary>
        private static void Load(Scene scene)
        {
            pending = scene;
            if (Time.frameCount == 0) LoadPending();
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            var scene = pending.Value;
            pending = null;
            foreach (var o in PlayerLoop.objects.Where(o => o.transform.parent == null && !o.keptOnLoad).ToList())
                Object.Destroy(o);
            PlayerLoop.EndOfFrameDestroy();
            active = scene;
            PlayerLoop.building = true;
            scenes.Single(s => s.scene.buildIndex == scene.buildIndex).build();
            PlayerLoop.building = false;
            PlayerLoop.AwakeAll();
        }
    }
}
