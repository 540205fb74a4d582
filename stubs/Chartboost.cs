// Stand-in for the Chartboost ad network's SDK (rewarded videos); the real network can't be reached
// here. It answers on a following frame, as the network does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		static readonly Dictionary<string, CBLocation> locations = new Dictionary<string, CBLocation> ();
		readonly string name;

		CBLocation (string name) { this.name = name; }

		public static CBLocation locationFromName (string name)
		{
			if (!locations.ContainsKey (name)) locations [name] = new CBLocation (name);
			return locations [name];
		}

		public override string ToString () { return name; }
	}

	public enum CBImpressionError { NoAdFound }

	public static class Chartboost
	{
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo, didCloseRewardedVideo, didClickRewardedVideo, didCacheRewardedVideo, didDisplayRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		/// <summary>Stand-in only: the network has no video to give.</summary>
		public static bool noFill;

		static bool autoCache;
		static readonly HashSet<CBLocation> cached = new HashSet<CBLocation> ();

		/// <summary>
		/// A reset of this stub's own, with no counterpart in the SDK.
		/// </summary>
		internal static void Clear ()
		{
			didFailToLoadRewardedVideo = null;
			didDismissRewardedVideo = didCloseRewardedVideo = didClickRewardedVideo = didCacheRewardedVideo = didDisplayRewardedVideo = null;
			shouldDisplayRewardedVideo = null;
			didCompleteRewardedVideo = null;
			noFill = autoCache = false;
			cached.Clear ();
		}

		public static void setAutoCacheAds (bool autoCacheAds) { autoCache = autoCacheAds; }

		public static bool hasRewardedVideo (CBLocation location) { return cached.Contains (location); }

		public static void cacheRewardedVideo (CBLocation location)
		{
			Engine.Later (() => {
				if (noFill) {
					didFailToLoadRewardedVideo?.Invoke (location, CBImpressionError.NoAdFound);
				} else {
					cached.Add (location);
					didCacheRewardedVideo?.Invoke (location);
				}
			});
		}

		public static void showRewardedVideo (CBLocation location)
		{
			Engine.Later (() => {
				if (!cached.Contains (location) || (shouldDisplayRewardedVideo != null && !shouldDisplayRewardedVideo (location))) return;
				cached.Remove (location);
				didDisplayRewardedVideo?.Invoke (location);
				// Each shown video here completes at once with a reward of 1; the network sends
				// this event only when a viewer finishes the video, with the reward set for the
				// location.
				didCompleteRewardedVideo?.Invoke (location, 1);
				didCloseRewardedVideo?.Invoke (location);
				didDismissRewardedVideo?.Invoke (location);
				if (autoCache) cacheRewardedVideo (location);
			});
		}
	}
}
