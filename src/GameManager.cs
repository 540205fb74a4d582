using UnityEngine;

[System.Serializable]
public class PlayerStats
{
	public string playerDBKey;
	public string playerName;
	public int adViews;
	public int leaderCardID;
	public bool useFBProfileImage;
	public string facebookID;
	public bool tutorialComplete;
}

/// <summary>
/// Holds the card list and the player's record, read from Resources on load, and the art tables
/// that the scene fills.
/// </summary>
public class GameManager : SingletonPersistent<GameManager>
{
	public static event System.Action<bool> onIsConnected;
	public static Color stackCardColor = new Color (.55f, .55f, .6f, 1);

	public bool useAppLovin;
	public bool useChartboostVideo = true;
	public int adViewDailyLimit = 5;
	public bool serverBattle;
	public int stackCardHealthPerCard = 100;
	public float cardMoveTime = .3f;
	public float cardDeathFadeTime = .5f;
	public float cardDeathFlashTime = .3f;
	public float projectileMoveTime = .3f;

	public PlayerStats playerStats;
	public Card[] masterCharacterDeck;
	// Owned cards are entries of cardType None with their cardID.
	public Card[] currentCharacterDeck;
	public Card newCreatureUnlocked;

	public Color[] factionColors;
	public Sprite[] cardSprites;
	public Sprite[] collectionSprites;
	public Sprite[] stackCardSprites;
	public Sprite[,] creatureSprites;
	public Sprite[] rangeIconSprites;
	public Sprite[] creatureHeartLevelSprites;

	private bool isConnected;

	protected override void Awake ()
	{
		base.Awake ();
		JsonUtility.FromJsonOverwrite (Resources.Load<TextAsset> ("CardList").text, this);
		JsonUtility.FromJsonOverwrite (Resources.Load<TextAsset> ("NewPlayer").text, this);
		isConnected = Application.internetReachability != NetworkReachability.NotReachable;
	}

	private void Start ()
	{
		AdvertisingManager.Instance.InitializeAdvertisingPlugins ();
	}

	private void Update ()
	{
		bool connected = Application.internetReachability != NetworkReachability.NotReachable;
		if (connected != isConnected) {
			isConnected = connected;
			if (onIsConnected != null) {
				onIsConnected (isConnected);
			}
		}
	}

	public void RequestAdViewReward ()
	{
		playerStats.adViews++;
	}

	public void ChangePlayerName (string newName)
	{
		playerStats.playerName = newName;
		CustomizeProfileScreenUIManager.Instance.UpdatePlayerName ();
	}

	public void ChangePlayerLeaderCardID (int cardID, bool useFBImage = false)
	{
		playerStats.leaderCardID = cardID;
		playerStats.useFBProfileImage = useFBImage;
	}

	public void ConnectFacebookIDToPlayer ()
	{
		playerStats.facebookID = SocialManager.Instance.userID;
	}

	/// <summary>
	/// The alpha of a stack card's image: 0 with no cards left, a quarter more for each card, at
	/// most 1.
	/// </summary>
	public float GetStackCardVisibility (int quantity)
	{
		return Mathf.Clamp01 (quantity * .25f);
	}
}
