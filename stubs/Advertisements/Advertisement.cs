// Stands in for Unity Ads (UnityEngine.Advertisements) as the bonus and game-over screens use it:
// ads are supported, Initialize(gameId, testMode) makes an ad ready, and Show(placementId, options)
// plays the stand-in ad to its end at once and hands options.resultCallback its result:
// ShowResult.Finished, unless a test has set another with testShowResult. Showing before
// Initialize (or, in a test, with testReady false) fails, as no ad has been loaded.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static bool initialized;

		/// <summary>For tests only: the result the next shown ads end with (Finished unless set).</summary>
		public static ShowResult testShowResult = ShowResult.Finished;

		/// <summary>For tests only: false keeps the ad from loading, so it is never ready.</summary>
		public static bool testReady = true;

		/// <summary>For tests only: back to the start of the app: not initialised, ads finish.</summary>
		public static void testReset()
		{
			initialized = false;
			testShowResult = ShowResult.Finished;
			testReady = true;
		}

		public static bool isSupported
		{
			get { return true; }
		}

		public static void Initialize(string gameId, bool testMode)
		{
			initialized = true;
		}

		public static bool IsReady()
		{
			return initialized && testReady;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			ShowResult result = IsReady() ? testShowResult : ShowResult.Failed;
			if (showOptions != null && showOptions.resultCallback != null) {
				showOptions.resultCallback(result);
			}
		}
	}
}
