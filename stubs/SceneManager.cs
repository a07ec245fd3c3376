// Stand-in for the engine's scene loading (UnityEngine.SceneManagement). Scenes are not files here: the
// host puts each in the build with the code that makes its objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get; internal set; }
		public GameObject[] GetRootGameObjects() => Engine.objects.Where(o => !o.transform.parent).ToArray();
	}

	public static class SceneManager {
		static readonly List<(string name, Action build)> scenes = new List<(string name, Action build)>();
		static int loaded = -1, pending = -1;

		/// <summary>Host side: puts a scene in the build, under the next build index.</summary>
		public static void AddToBuild(string name, Action build) {
			int index = scenes.FindIndex(s => s.name == name);
			if (index < 0)
				scenes.Add((name, build));
			else
				scenes[index] = (name, build);
		}

		/// <summary>The load happens at the start of the next frame, as in the engine.</summary>
		public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
		public static void LoadScene(string sceneName) => pending = scenes.FindIndex(s => s.name == sceneName);
		public static Scene GetSceneAt(int index) => new Scene { name = scenes[loaded].name };

		/// <summary>Host side: makes the pending scene now; each frame begins with this.</summary>
		public static void LoadPending() {
			if (pending < 0)
				return;
			loaded = pending;
			pending = -1;
			foreach (GameObject gameObject in Engine.objects.Where(o => !o.kept && !o.transform.parent).ToList())
				Engine.Destroy(gameObject, 0);
			Engine.Build(scenes[loaded].build);
		}
	}
}
