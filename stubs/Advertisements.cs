// Stand-in for Unity Ads (UnityEngine.Advertisements), the rewarded-video network: no video is shown. Whether a
// video is ready and how it ends are this stand-in's settings, ready and Finished unless changed.
using System;

namespace UnityEngine.Advertisements {

	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static bool ready = true;
		public static ShowResult result = ShowResult.Finished;

		public static bool IsReady () { return ready; }
		public static void Show (ShowOptions options) { options.resultCallback (result); }
	}
}
