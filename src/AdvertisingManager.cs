/*
 * Keeps rewarded-video ads from Chartboost and AppLovin loaded, shows one when asked, requests the
 * reward from GameManager, and keeps the ad controls on the battle and profile screens in step.
 * InitializeAdvertisingPlugins sets up whichever SDK GameManager's flags enable and sets
 * initialized, after which Update re-requests caching every 31 frames. SDK callbacks (Chartboost
 * delegates, and AppLovin string events through onAppLovinEventReceived) funnel into
 * UpdateState_VideoAdButton, which picks one of three UI states. The shared field locationToCheck
 * decides which Chartboost location is cached, checked and shown, and it flips on each load
 * failure.
 */
using UnityEngine;
using ChartboostSDK;

public class AdvertisingManager : SingletonPersistent<AdvertisingManager>
{
	#region Chartboost Location Names

	private const string locationOne = "RewardedVideo_FishHeads";
	private const string locationTwo = "RewardedVideo_Fishheads2";

	#endregion

	/// <summary>
	/// Only this object's name is handed to AppLovin, so it must be assigned before initialization
	/// whenever the AppLovin branch runs.
	/// </summary>
	public GameObject appLovinAdListener;

	private bool initialized;
	/// <summary>
	/// Every Chartboost cache, availability check and show reads this; didFailToLoadRewardedVideo
	/// toggles it between the two locations.
	/// </summary>
	private string locationToCheck = locationOne;
	/// <summary>
	/// Frames counted since the last preload poll; Update resets it after each poll.
	/// </summary>
	private int frameCount;

	#region PUBLIC METHODS

	void Awake()
	{
		// Keeps the manager alive across scene loads so subscribed SDK delegates and the polling
		// state survive.
		DontDestroyOnLoad( this );
	}

	public void InitializeAdvertisingPlugins()
	{
		// The flag is cleared right before it is tested, so this call skips the AppLovin setup
		// below, and later checks of useAppLovin read false unless other code sets it again.
		SingletonPersistent<GameManager>.Instance.useAppLovin = false;

		if ( SingletonPersistent<GameManager>.Instance.useAppLovin )
		{
			Debug.Log( "<<APP LOVIN>> INITIALIZE APP LOVIN PLUGIN" );

			// Initialize plugin
			AppLovin.InitializeSdk();

			// Set app lovin video username.
			AppLovin.SetRewardedVideoUsername( SingletonPersistent<GameManager>.Instance.playerStats.playerDBKey );

			// We MUST set some UnityAdListener game object that will be the receiver of the messages
			// that the AppLovin plugin posts.
			AppLovin.SetUnityAdListener( appLovinAdListener.name );

			// Preload our rewarded video ad right at the beginning.
			AppLovin.LoadRewardedInterstitial();
		}

		if ( SingletonPersistent<GameManager>.Instance.useChartboostVideo )
		{
			Debug.Log( "<<CHARTBOOST>> INITIALIZE CHARTBOOST PLUGIN" );

			// Delegates are added with +=, so calling this method twice would run each handler
			// twice per event.
			SetupChartboostDelegates();
			Chartboost.setAutoCacheAds( true );

			// Cache the rewarded video
			Debug.Log( "<<CHARTBOOST>> ABOUT TO CACHE VIDS FUNC" );
			Chartboost.cacheRewardedVideo( CBLocation.locationFromName( locationToCheck ) );
		}

		// Set even when neither SDK is enabled; polling then starts but
		// PreloadRewardedVideoAdvertisements finds nothing to do.
		initialized = true;
	}

	private void SetupChartboostDelegates()
	{
		// Listen to all impression-related events
		Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
		Chartboost.didClickRewardedVideo += didClickRewardedVideo;
		Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
		Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
	}

	void didFailToLoadRewardedVideo( CBLocation location, CBImpressionError error )
	{
		Debug.Log( "<<CHARTBOOST>> didFailToLoadRewardedVideo: " + error + " at location " + location );

		// The UI is refreshed before the location flips, so it still reflects the location that
		// just failed.
		UpdateState_VideoAdButton();

		// Alternates on each failure: locationOne fails, so locationTwo is tried next; if that
		// fails too, it goes back to locationOne.
		locationToCheck = (locationToCheck == locationTwo) ? locationOne : locationTwo;
	}

	void didDismissRewardedVideo( CBLocation location )
	{
		Debug.Log( "<<CHARTBOOST>> didDismissRewardedVideo: " + location );
		UpdateState_VideoAdButton();
	}

	void didCloseRewardedVideo( CBLocation location )
	{
		Debug.Log( "<<CHARTBOOST>> didCloseRewardedVideo: " + location );
		UpdateState_VideoAdButton();
	}

	void didClickRewardedVideo( CBLocation location )
	{
		Debug.Log( "<<CHARTBOOST>> didClickRewardedVideo: " + location );
	}

	void didCacheRewardedVideo( CBLocation location )
	{
		Debug.Log( "<<CHARTBOOST>> didCacheRewardedVideo: " + location );
		UpdateState_VideoAdButton();
	}

	bool shouldDisplayRewardedVideo( CBLocation location )
	{
		// Chartboost displays the video only when this returns true, so an uncached location
		// suppresses the display.
		bool hasRewardedVideo = Chartboost.hasRewardedVideo( location );

		Debug.Log( "<<CHARTBOOST>> shouldDisplayRewardedVideo @" + location + " : " + hasRewardedVideo );
		return hasRewardedVideo;
	}

	void didCompleteRewardedVideo( CBLocation location, int reward )
	{
		Debug.Log( "<<CHARTBOOST>> didCompleteRewardedVideo: reward " + reward + " at location " + location );

		// After a rewarded video is complete, cache the next video
		PreloadRewardedVideoAdvertisements();
		// The reward value Chartboost passes in is only logged; GameManager decides what the
		// player receives.
		SingletonPersistent<GameManager>.Instance.RequestAdViewReward();
		
		SingletonPersistent<AnalyticsManager>.Instance.SendEvent( "chartboost_ad_watched", 1 );
	}

	void didDisplayRewardedVideo( CBLocation location )
	{
		Debug.Log( "<<CHARTBOOST>> didDisplayRewardedVideo: " + location );
		UpdateState_VideoAdButton();
	}

	void Update()
	{
		// poll app lovin and chartboost if needed
		if ( initialized )
		{
			frameCount++;

			// The counter must exceed 30, so a poll happens when it reaches 31 and it restarts
			// from 0, which is about twice a second at 60 fps.
			if ( frameCount > 30 )
			{
				PreloadRewardedVideoAdvertisements();
				frameCount = 0;
			}
		}
	}

	public void ShowAdvertisementForReward()
	{
		Debug.Log( "<<CHARTBOOST>> IS CHARTBOOST VIDEO LOADED?? " + IsChartboostVideosAvailable() );

		// Chartboost has priority; AppLovin is tried only when Chartboost has nothing cached at
		// the current location, and if neither has a video nothing happens and the UI is not
		// touched.
		if ( IsChartboostVideosAvailable() )
		{
			// Show cached video for location.
			Debug.Log( "<<CHARTBOOST>> SHOW CHARTBOOST VIDEO!!!" );
			Chartboost.showRewardedVideo( CBLocation.locationFromName( locationToCheck ) );
		}
		else
		{
			Debug.Log( "<<APP LOVIN>> IS APP LOVIN VIDEO LOADED?? " + IsAppLovinVideosAvailable() );

			if ( IsAppLovinVideosAvailable() )
			{
				Debug.Log( "<<APP LOVIN>> SHOW APP LOVIN VIDEO!!!" );
				AppLovin.ShowRewardedInterstitial();
			}
		}
	}

	public void PreloadRewardedVideoAdvertisements()
	{
		// Caches only when nothing is ready, so the frequent poll from Update does not repeat
		// requests for an ad that is already loaded.
		if ( SingletonPersistent<GameManager>.Instance.useChartboostVideo && ( IsChartboostVideosAvailable() == false ) )
		{
			Debug.Log( "<<CHARTBOOST PRELOAD>> LOAD VIDEOS AND CACHE IT!" );
			Chartboost.cacheRewardedVideo( CBLocation.locationFromName( locationToCheck ) );
		}

		if ( SingletonPersistent<GameManager>.Instance.useAppLovin && IsAppLovinVideosAvailable() == false )
		{
			Debug.Log( "<<APP LOVIN PRELOAD>> LOAD VIDEOS AND CACHE IT!" );
			AppLovin.LoadRewardedInterstitial();
		}
	}

	public void onAppLovinEventReceived( string ev )
	{
		// Events are matched by substring in this order, and an event containing none of the
		// markers is ignored.
		if ( ev.Contains( "REWARDAPPROVEDINFO" ) )
		{
			Debug.Log( "<<App Lovin>> reward approved! " );
			Debug.Log( "<<App Lovin>> reward approved! " );
			Debug.Log( "<<App Lovin>> reward approved! " );

			// A rewarded video was completed and the user should be rewarded
			// After watching video, preload the next ad
			PreloadRewardedVideoAdvertisements();
			UpdateState_VideoAdButton();

			SingletonPersistent<GameManager>.Instance.RequestAdViewReward();
			
			SingletonPersistent<AnalyticsManager>.Instance.SendEvent( "app_lovin_ad_watched", 1 );
		}
		else if ( ev.Contains( "LOADEDREWARDED" ) )
		{
			Debug.Log( "<<App Lovin>> video reward loaded! " );
			Debug.Log( "<<App Lovin>> video reward loaded! " );
			Debug.Log( "<<App Lovin>> video reward loaded! " );

			UpdateState_VideoAdButton();
		}
		else if ( ev.Contains( "LOADREWARDEDFAILED" ) ||
				  ev.Contains( "HIDDENREWARDED" ) ||
				  ev.Contains( "USERCLOSEDEARLY" ) )
		{
			Debug.Log( "<<App Lovin>> video reward failed loading! " );
			Debug.Log( "<<App Lovin>> video reward failed loading! " );
			Debug.Log( "<<App Lovin>> video reward failed loading! " );

			// Loading failed or the video was closed. Preload the next ad.
			PreloadRewardedVideoAdvertisements();

			UpdateState_VideoAdButton();
		}
	}

	private void UpdateState_VideoAdButton()
	{
		// Availability is checked first: with no video the no-reward text shows even if the daily
		// limit is reached. With a video, adViews 5 and a limit of 5, 5 >= 5 selects the
		// all-rewards-used text.
		bool isRewardedVideoLoaded = IsAppLovinVideosAvailable() || IsChartboostVideosAvailable();

		if ( !isRewardedVideoLoaded )
		{
			VideoAd_NoRewardAvailable();
		}
		else if ( SingletonPersistent<GameManager>.Instance.playerStats.adViews >= SingletonPersistent<GameManager>.Instance.adViewDailyLimit )
		{
			VideoAd_AllRewardsUsed();
		}
		else
		{
			VideoAd_ShowAdButton();
		}
	}
	#endregion

	#region PRIVATE METHODS

	private bool IsAppLovinVideosAvailable()
	{
		// && short-circuits, so the SDK is not queried while AppLovin is disabled.
		return SingletonPersistent<GameManager>.Instance.useAppLovin && AppLovin.IsPreloadedInterstitialVideo();
	}

	private bool IsChartboostVideosAvailable()
	{
		// The answer depends on locationToCheck, so right after a failure toggle it reports on the
		// other location.
		return SingletonPersistent<GameManager>.Instance.useChartboostVideo && Chartboost.hasRewardedVideo( CBLocation.locationFromName( locationToCheck ) );
	}

	/// <summary>
	/// Only this state hides the profile screen's loadRewardAdButton; the other two states leave it
	/// as it was.
	/// </summary>
	private void VideoAd_ShowAdButton()
	{
		Singleton<BattleUIManager>.Instance.showAdButton.gameObject.SetActive( true );
		Singleton<BattleUIManager>.Instance.noRewardAdText.gameObject.SetActive( false );
		Singleton<BattleUIManager>.Instance.allRewardsUsedAdText.gameObject.SetActive( false );

		Singleton<CustomizeProfileScreenUIManager>.Instance.adButtonsPanel.SetActive( true );
		Singleton<CustomizeProfileScreenUIManager>.Instance.showAdButton.gameObject.SetActive( true );
		Singleton<CustomizeProfileScreenUIManager>.Instance.noRewardAdText.gameObject.SetActive( false );
		Singleton<CustomizeProfileScreenUIManager>.Instance.allRewardsUsedAdText.gameObject.SetActive( false );
		Singleton<CustomizeProfileScreenUIManager>.Instance.loadRewardAdButton.gameObject.SetActive( false );
	}

	/// <summary>
	/// Keeps the profile ad panel visible but swaps the button for the no-reward text on both
	/// screens.
	/// </summary>
	private void VideoAd_NoRewardAvailable()
	{
		Singleton<BattleUIManager>.Instance.showAdButton.gameObject.SetActive( false );
		Singleton<BattleUIManager>.Instance.noRewardAdText.gameObject.SetActive( true );
		Singleton<BattleUIManager>.Instance.allRewardsUsedAdText.gameObject.SetActive( false );

		Singleton<CustomizeProfileScreenUIManager>.Instance.adButtonsPanel.SetActive( true );
		Singleton<CustomizeProfileScreenUIManager>.Instance.showAdButton.gameObject.SetActive( false );
		Singleton<CustomizeProfileScreenUIManager>.Instance.noRewardAdText.gameObject.SetActive( true );
		Singleton<CustomizeProfileScreenUIManager>.Instance.allRewardsUsedAdText.gameObject.SetActive( false );
	}

	/// <summary>
	/// Shown when a video exists but the player's adViews have reached adViewDailyLimit.
	/// </summary>
	private void VideoAd_AllRewardsUsed()
	{
		Singleton<BattleUIManager>.Instance.showAdButton.gameObject.SetActive( false );
		Singleton<BattleUIManager>.Instance.noRewardAdText.gameObject.SetActive( false );
		Singleton<BattleUIManager>.Instance.allRewardsUsedAdText.gameObject.SetActive( true );

		Singleton<CustomizeProfileScreenUIManager>.Instance.adButtonsPanel.SetActive( true );
		Singleton<CustomizeProfileScreenUIManager>.Instance.showAdButton.gameObject.SetActive( false );
		Singleton<CustomizeProfileScreenUIManager>.Instance.noRewardAdText.gameObject.SetActive( false );
		Singleton<CustomizeProfileScreenUIManager>.Instance.allRewardsUsedAdText.gameObject.SetActive( true );
	}

	/// <summary>
	/// Hides the profile ad panel along with the show and load buttons and the no-reward text on
	/// both screens; the all-rewards-used text is left as it was.
	/// </summary>
	private void VideoAd_Disabled()
	{
		Singleton<BattleUIManager>.Instance.showAdButton.gameObject.SetActive( false );
		Singleton<BattleUIManager>.Instance.loadRewardAdButton.gameObject.SetActive( false );
		Singleton<BattleUIManager>.Instance.noRewardAdText.gameObject.SetActive( false );

		Singleton<CustomizeProfileScreenUIManager>.Instance.adButtonsPanel.SetActive( false );
		Singleton<CustomizeProfileScreenUIManager>.Instance.showAdButton.gameObject.SetActive( false );
		Singleton<CustomizeProfileScreenUIManager>.Instance.loadRewardAdButton.gameObject.SetActive( false );
		Singleton<CustomizeProfileScreenUIManager>.Instance.noRewardAdText.gameObject.SetActive( false );
	}
	#endregion
}
