// Stand-in for the AppLovin ad SDK; the game switches it off itself, so it only holds whether a
// video is loaded.
public static class AppLovin
{
	static bool loaded;

	public static void InitializeSdk () { }
	public static void SetRewardedVideoUsername (string username) { }
	public static void SetUnityAdListener (string gameObjectName) { }
	public static void LoadRewardedInterstitial () { loaded = true; }
	public static void ShowRewardedInterstitial () { loaded = false; }
	public static bool IsPreloadedInterstitialVideo () { return loaded; }
}
