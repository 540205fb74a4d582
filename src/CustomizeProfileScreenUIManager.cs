/*
 * Runs the profile screen where the player picks an avatar, edits their name and links Facebook.
 * The avatar choices are built into two parallel lists: the Facebook picture first when logged in
 * and loaded (card ID -1), then the sprite of each deck card typed CardType.None. The arrow
 * buttons cycle an index through those lists and set imageChanged. Hiding the panel saves the
 * leader card only when imageChanged is set. The tutorial path builds the same lists and writes
 * the choice straight into playerStats.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class CustomizeProfileScreenUIManager : Singleton<CustomizeProfileScreenUIManager>
{
	public GameObject customizeProfilePanel;
	public InputField nameInputField;
	public Image playerProfileImage;
	public GameObject facebookSection;

	/// <summary>
	/// Same length and order as availableCardIds; index i in both describes one choice.
	/// </summary>
	private List<Sprite> availableProfileImages;
	private List<int> availableCardIds;
	/// <summary>
	/// Carries over between openings; BuildAvailableProfileImagesList moves it to the current
	/// leader or Facebook entry when found.
	/// </summary>
	private int selectedImageIndex;

	//to avoid re-downloading the same URL for profile image
	private bool imageChanged;


	[Header("For AppLovin")]
	public GameObject adButtonsPanel;
	public Button showAdButton;
	public Text noRewardAdText;
	public Text allRewardsUsedAdText;
	public Button loadRewardAdButton;

	 // Use this for initialization
	private void Start ()
	{
		imageChanged = false;
		selectedImageIndex = 0;
		availableProfileImages = new List<Sprite> ();
		availableCardIds = new List<int>();

		adButtonsPanel.SetActive (false);
		showAdButton.gameObject.SetActive(false);
		noRewardAdText.gameObject.SetActive(false);
		allRewardsUsedAdText.gameObject.SetActive(false);
		loadRewardAdButton.gameObject.SetActive(false);
	}

	public void ShowCustomizeProfileScreenPanel (bool show)
	{
		customizeProfilePanel.SetActive (show);

		if (show) {
			//refresh profile images, always set FB image to first one
			imageChanged = false;

			// The Facebook section is shown only while not logged in.
			facebookSection.SetActive(!SingletonPersistent<SocialManager>.Instance.IsFBLoggedIn());

			BuildAvailableProfileImagesList();
			UpdatePlayerProfileImage (availableProfileImages[selectedImageIndex]);
			nameInputField.text = SingletonPersistent<GameManager>.Instance.playerStats.playerName;


		} else {
			if (imageChanged) {
				imageChanged = false;

				// Index 0 is the Facebook picture only when that entry exists; the current
				// leaderCardID is then passed with the true flag instead of a card ID.
				if (selectedImageIndex == 0 && SingletonPersistent<SocialManager>.Instance.IsFBLoggedIn () && SingletonPersistent<SocialManager>.Instance.profileImage != null) {
					GameManager.Instance.ChangePlayerLeaderCardID (GameManager.Instance.playerStats.leaderCardID, true);
				} else {
					GameManager.Instance.ChangePlayerLeaderCardID (availableCardIds [selectedImageIndex]);
				}
			}

			// Both lists are emptied on hide and rebuilt on the next show.
			availableProfileImages.Clear ();
			availableCardIds.Clear();
		}
	}

	private void BuildAvailableProfileImagesList ()
	{
		availableProfileImages.Clear ();
		availableCardIds.Clear ();

		Debug.Log ("building profile images list, FB logged in: " + SingletonPersistent<SocialManager>.Instance.IsFBLoggedIn ());

		if (SingletonPersistent<SocialManager>.Instance.IsFBLoggedIn () && SingletonPersistent<SocialManager>.Instance.profileImage != null) {
			Debug.Log ("building profile images list, FB logged in and profile image loaded");
			// The sprite covers the whole downloaded texture with pivot (1,1).
			Sprite fbSprite = Sprite.Create(SingletonPersistent<SocialManager>.Instance.profileImage,new Rect(0,0, SingletonPersistent<SocialManager>.Instance.profileImage.width,SingletonPersistent<SocialManager>.Instance.profileImage.height),new Vector2(1,1));
			availableProfileImages.Add(fbSprite);
			availableCardIds.Add (-1);

			//select FB image if using it
			if (SingletonPersistent<GameManager>.Instance.playerStats.useFBProfileImage) {
				selectedImageIndex = 0;
				UpdatePlayerProfileImage (availableProfileImages [0]);
			}
		}

		for (int i = 0; i < SingletonPersistent<GameManager>.Instance.currentCharacterDeck.Length; i++) {
			
			if (SingletonPersistent<GameManager>.Instance.currentCharacterDeck [i] != null) {

				//read creature image instead of master (done via sprite dictionary)

				if (SingletonPersistent<GameManager>.Instance.currentCharacterDeck [i].cardType == CardType.None) {

					availableProfileImages.Add (SingletonPersistent<GameManager>.Instance.cardSprites [SingletonPersistent<GameManager>.Instance.currentCharacterDeck [i].cardID]);
					availableCardIds.Add (SingletonPersistent<GameManager>.Instance.currentCharacterDeck [i].cardID);

					// Selects the entry matching leaderCardID unless the Facebook picture is in
					// use; e.g. Facebook plus cards 5 and 9 with leader 9 give IDs [-1, 5, 9] and
					// index 2.
					if (!SingletonPersistent<GameManager>.Instance.playerStats.useFBProfileImage && SingletonPersistent<GameManager>.Instance.currentCharacterDeck [i].cardID == SingletonPersistent<GameManager>.Instance.playerStats.leaderCardID) {
						selectedImageIndex = availableProfileImages.Count - 1;
					}

				}
			}

		}

		// Turns off the overlay that FacebookButtonPressed turned on before login.
		LoadingScreenUIManager.Instance.Loading (false);
	}

	private void UpdatePlayerProfileImage (Sprite mySprite)
	{

		playerProfileImage.sprite = mySprite;

		//also update player meter
		HUDUIManager.Instance.SetPlayerAvatar (mySprite);
	}


	public void NextButtonPressed ()
	{
		CycleProfileImage (1);
	}

	public void PrevButtonPressed ()
	{
		CycleProfileImage (-1);
	}

	private void CycleProfileImage (int iterator)
	{
		imageChanged = true;
		// Wraps at both ends: with 3 entries, 2 plus 1 becomes 0 and 0 minus 1 becomes 2.
		selectedImageIndex += iterator;

		if (selectedImageIndex >= availableProfileImages.Count) {
			selectedImageIndex = 0;
		} else if (selectedImageIndex <= -1) {
			selectedImageIndex = availableProfileImages.Count - 1;
		}

		UpdatePlayerProfileImage (availableProfileImages [selectedImageIndex]);
	}

	public void FacebookButtonPressed ()
	{
		if (SingletonPersistent<SocialManager>.Instance.isFBInitialized()) {
			LoadingScreenUIManager.Instance.Loading (true);
			SingletonPersistent<SocialManager>.Instance.CallFBLogin (FBConnectedSuccess, FBConnectedFail);
		}
	}

	public void FBConnectedSuccess () {
		facebookSection.SetActive (false);
		BuildAvailableProfileImagesList ();
		selectedImageIndex = 0;
		// After login the Facebook picture is entry 0 and selected, and imageChanged makes the
		// next hide save it.
		UpdatePlayerProfileImage (availableProfileImages [selectedImageIndex]);
		//tell game manager to save FB Vars
		GameManager.Instance.ConnectFacebookIDToPlayer();
		imageChanged = true;
	}

	public void FBConnectedFail () {
	}

	public void BackButtonPressed () {

		ShowCustomizeProfileScreenPanel (false);

	}

	public void PlayerNameEditEnd (string newName)
	{
		// Only a changed name is checked; a field length outside 4 to 20 shows a message and
		// nothing is saved.
		if (newName != SingletonPersistent<GameManager>.Instance.playerStats.playerName) {

			if (nameInputField.text.Length < 4 || nameInputField.text.Length > 20) {
				//refuse name that is too short or long
				MessageScreenUIManager.Instance.ShowMessagePanel (true, "Your name can only have a length of 4-20 characters", true);
				return;
			}
			Debug.Log ("Player selected name: " + nameInputField.text);
			SingletonPersistent<AnalyticsManager>.Instance.SendEvent ("edit_profile_name", SingletonPersistent<GameManager>.Instance.playerStats.playerName, "Is now: " + nameInputField.text);
			GameManager.Instance.ChangePlayerName (nameInputField.text);


		}
	}

	public void TutorialShowCustomizeProfileScreen ()
	{
		// New lists are made so the tutorial can build the choices without the panel having been
		// shown.
		availableProfileImages = new List<Sprite>();
		availableCardIds = new List<int> ();

		BuildAvailableProfileImagesList ();
		UpdatePlayerProfileImage (availableProfileImages [selectedImageIndex]);
		nameInputField.text = SingletonPersistent<GameManager>.Instance.playerStats.playerName;

	}

	public void TutorialEnterButtonPressed ()
	{
		// Same Facebook-or-card rule as hiding the panel, but written straight into playerStats.
		if (selectedImageIndex == 0 && SingletonPersistent<SocialManager>.Instance.IsFBLoggedIn () && SingletonPersistent<SocialManager>.Instance.profileImage != null) {
			
			SingletonPersistent<GameManager>.Instance.playerStats.useFBProfileImage = true;

		} else {
			
			SingletonPersistent<GameManager>.Instance.playerStats.useFBProfileImage = false;
			SingletonPersistent<GameManager>.Instance.playerStats.leaderCardID = availableCardIds [selectedImageIndex];
		}

		Singleton<TutorialManager>.Instance.TutorialOfficiallyComplete ();
	}
	
	public void UpdatePlayerName () {
		nameInputField.text = SingletonPersistent<GameManager>.Instance.playerStats.playerName;
	}


	public void AppLovinShowRewardAdButtonPressed () {
		SingletonPersistent<AdvertisingManager>.Instance.ShowAdvertisementForReward ();
	}

	public void AppLovinLoadRewardAdButtonPressed () {
	}
}
