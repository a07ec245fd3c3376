// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements), an ad service that is not rebuilt: it
// prints the video it would show, is ready once initialized, and the video plays to its end.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult {
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static string gameId = "stand-in";
		static bool initialized;

		/// <summary>A test's own settings: whether a video is ready, and how a shown one ends.</summary>
		public static bool fill = true;
		public static ShowResult result = ShowResult.Finished;

		public static void Initialize(string appId) => initialized = true;
		public static bool IsReady() => initialized && fill;

		public static void Show(string placementId, ShowOptions showOptions = null) {
			Console.WriteLine("[ad] video " + placementId + ": " + result);
			showOptions?.resultCallback?.Invoke(result);
		}
	}
}
