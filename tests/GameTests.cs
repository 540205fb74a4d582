using System.IO;
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is global state: one test at a time, each from a fresh game.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game through the host, as a player does, and reads what the scripts did.
/// The shipped data: the new player owns cards 0 (twice), 2, 4 and 9, leads with 2, and is on the
/// tutorial's profile screen.
/// </summary>
public class GameTests
{
	/// <summary>
	/// xUnit builds a new GameTests for every test, so Host.Start runs before each one.
	/// </summary>
	public GameTests () { Host.Start (); }

	static GameManager Game { get { return GameManager.Instance; } }

	/// <summary>
	/// GameObject.Find matches only active objects by exact name, so this is false both for an
	/// inactive object and for one that does not exist.
	/// </summary>
	static bool Active (string name) { return GameObject.Find (name) != null; }

	static string Capture (System.Action action)
	{
		// The old writer is put back in the finally block, so a throwing action still leaves the
		// console as it was.
		TextWriter console = System.Console.Out;
		var output = new StringWriter ();
		System.Console.SetOut (output);
		try {
			action ();
		} finally {
			System.Console.SetOut (console);
		}
		return output.ToString ();
	}

	static string Run (params string[] commands)
	{
		string output = Capture (() => { foreach (string command in commands) Host.Run (command); });
		Assert.DoesNotContain ("Error", output);
		return output;
	}

	/// <summary>Show button, no-reward text and all-used text, on the battle and profile screens.</summary>
	static string AdState ()
	{
		var battle = BattleUIManager.Instance;
		var profile = CustomizeProfileScreenUIManager.Instance;
		// One digit for each component in the order listed, 1 where its own activeSelf is set:
		// "100100" means both show buttons are shown and all four texts are hidden. activeSelf
		// ignores the parents, so a screen that is closed still reports its children.
		return string.Concat (new Component[] { battle.showAdButton, battle.noRewardAdText, battle.allRewardsUsedAdText, profile.showAdButton, profile.noRewardAdText, profile.allRewardsUsedAdText }.Select (c => c.gameObject.activeSelf ? 1 : 0));
	}

	static BattleFormationCardItem Card (int cardID)
	{
		// The copy is woken at once by Instantiate, then moved under a new root named
		// PlayerFormationGrid with worldPositionStays false, so its local position is kept as it
		// was in the prefab.
		var card = Object.Instantiate (Host.BattleCard ()).GetComponent<BattleFormationCardItem> ();
		card.transform.SetParent (new GameObject ("PlayerFormationGrid").transform, false);
		card.ChangeCard (Game.masterCharacterDeck [cardID], 0);
		return card;
	}

	[Fact]
	public void StartupLoadsTheMainLevelAndLeavesAFrameLater ()
	{
		// Engine.Start tears down what Host.Start built, persistent objects too, and builds level
		// 0 without stepping a frame. The asserts expect the startup flag and the GameManager
		// after one frame, and neither the flag nor the StartupManager object after the next.
		Engine.Start ();
		Engine.Step ();
		Assert.True (StartupManager.IsStartup);
		Assert.True (Active ("GameManager"));
		Engine.Step ();
		Assert.False (StartupManager.IsStartup);
		Assert.False (Active ("StartupManager"));
	}

	[Fact]
	public void WatchingAVideoCountsTheRewardUpToTheDailyLimit ()
	{
		// "100100" is expected before and after one view. After adviews is set to one below the
		// daily limit, the next view gives "001001": both show buttons are hidden and both
		// all-used texts are shown.
		Assert.Equal ("100100", AdState ());
		string output = Run ("click showAdButton");
		Assert.Equal (1, Game.playerStats.adViews);
		Assert.Contains ("Analytics: chartboost_ad_watched value=1", output);
		Assert.Equal ("100100", AdState ());
		Game.playerStats.adViews = Game.adViewDailyLimit - 1;
		Run ("click showAdButton");
		Assert.Equal ("001001", AdState ());
	}

	[Fact]
	public void AFailedLoadShowsNoRewardAndThePreloadTriesTheOtherLocation ()
	{
		Engine.Start ();
		Chartboost.noFill = true;
		Engine.Step (5);
		Assert.Equal ("010010", AdState ());
		Chartboost.noFill = false;
		// 35 frames are about 0.58 s of game time at 1/60 s a frame.
		Engine.Step (35);
		Assert.True (Chartboost.hasRewardedVideo (CBLocation.locationFromName ("RewardedVideo_Fishheads2")));
		Assert.Equal ("100100", AdState ());
	}

	[Fact]
	public void AnAppLovinRewardEventCountsTheReward ()
	{
		string output = Capture (() => AdvertisingManager.Instance.onAppLovinEventReceived ("REWARDAPPROVEDINFO"));
		Assert.Equal (1, Game.playerStats.adViews);
		Assert.Contains ("app_lovin_ad_watched", output);
		// A USERCLOSEDEARLY event must leave the count at the 1 that the approved reward gave.
		Capture (() => AdvertisingManager.Instance.onAppLovinEventReceived ("USERCLOSEDEARLY"));
		Assert.Equal (1, Game.playerStats.adViews);
	}

	[Fact]
	public void ABaseCardShowsTakesDamageUpdatesItsBarAndDies ()
	{
		BattleManager.Instance.showBattleAnimation = false;
		BattleFormationCardItem card = Card (0);
		Assert.Equal ("EmberPup card", card.myCardImage.sprite.name);
		Assert.Equal (new[] { true, true, false, false, false }, card.myRarityStars.Select (s => s.enabled));
		card.ReceiveDamage (50);
		Assert.Equal (10, card.CurrentDefense);
		card.ReceiveDamage (3);
		Assert.Equal (5, card.CurrentDefense);
		BattleManager.Instance.UpdateHealthBars ();
		Engine.Step (20);
		// The comparison uses 3 decimal places: 67/120 is about 0.558, and it is checked after 20
		// frames, a third of a second.
		Assert.Equal (67f / 120f, card.myCardHealthBar.value, 3);
		card.ReceiveHealing (.5f);
		Assert.Equal (120, card.CurrentHealth);
		card.ReceiveDamage (120);
		Assert.Equal (CardBattleStateType.Dying, card.myBattleState);
		Assert.False (card.gameObject.activeSelf);
	}

	[Fact]
	public void AStackCardLosesCardsAttackAndDefenceDownToItsFloor ()
	{
		BattleFormationCardItem card = Card (8);
		card.CurrentStackCardQuantity = 3;
		// With a stack quantity of 3 the asserts expect the card image at alpha 0.75.
		Assert.Equal (.75f, card.myCardImage.color.a);
		card.ReceiveDamage (1);
		Assert.Equal (15, card.CurrentDefense);
		card.ReceiveDamage (149);
		Assert.Equal ("2", card.myStackCardQuantityText.text);
		Assert.Equal (24, card.CurrentAttack);
		card.ReceiveDamage (1);
		Assert.Equal (10, card.CurrentDefense);
		card.ReceiveDamage (500);
		Assert.Equal ("0", card.myStackCardQuantityText.text);
		Engine.Step (40);
		Assert.False (card.gameObject.activeSelf);
		card.ChangeCard (Game.masterCharacterDeck [0], 0);
		Assert.True (card.evolveDots.gameObject.activeSelf);
	}

	[Fact]
	public void ACreatureShowsItsArtAndHeartsAndTakesItsPartsDown ()
	{
		BattleFormationCardItem creature = Card (9);
		Assert.Equal ("Drake level 2", creature.myCreatureCardImage.sprite.name);
		var container = (RectTransform)creature.myCreatureCardImageContainer.transform;
		Assert.Equal (new Vector2 (250, 165), container.sizeDelta);
		Assert.Equal (new Vector2 (0, 1), container.pivot);
		BattleFormationCardItem part = Card (0);
		part.SetAsCreaturePart (creature);
		creature.MyCreaturePartItems.Add (part);
		creature.ReceiveDamage (400);
		Assert.False (part.gameObject.activeSelf);
		part.ReceiveDamage (10);
		Assert.Equal (120, part.CurrentHealth);
		creature.ChangeCard (new Card (), 0);
		Assert.False (creature.myCreatureCardImageContainer.activeSelf);
	}

	[Fact]
	public void BaseCardsFadeWithTheirGridRow ()
	{
		BattleFormationCardItem card = Card (0);
		// Rows 1 to 4 are expected to give alpha 1, 0.5, 0.2 and 0, and in every row the fifth
		// rarity star must have exactly the card image's colour.
		Assert.Equal (new[] { 1, .5f, .2f, 0 }, new[] { 1, 2, 3, 4 }.Select (row => {
			card.ChangeGridPosition (row, 0);
			Assert.Equal (card.myCardImage.color, card.myRarityStars [4].color);
			return card.myCardImage.color.a;
		}));
	}

	[Fact]
	public void CardAnimationsEndWhereTheyBegan ()
	{
		BattleFormationCardItem card = Card (0);
		card.MoveCard (new Vector2 (100, 50));
		// 30 frames are half a second, so the move is checked for its exact end point.
		Engine.Step (30);
		Assert.Equal (new Vector3 (100, 50, 0), card.transform.localPosition);
		card.PlayDefendAnimation ();
		Assert.Equal ("CardAttack", card.myAnimator.state);
		card.AttackTilt ();
		Engine.Step (5);
		Assert.NotEqual (new Vector3 (100, 50, 0), card.transform.localPosition);
		card.HitTilt ();
		card.ShakeCard ();
		card.FlashFactionColor (.8f, .2f);
		// 60 frames, one second, are stepped before checking that the tilts, shake and flash all
		// leave the card where it started, with no rotation, a zero overlay alpha and a clear buff
		// overlay.
		Engine.Step (60);
		Assert.Equal (new Vector3 (100, 50, 0), card.transform.localPosition);
		Assert.Equal (Quaternion.identity, card.transform.localRotation);
		Assert.Equal (0, card.colorOverlay.canvasRenderer.GetAlpha ());
		Assert.Equal (Color.clear, card.buffAttackColorOverlay.color);
		card.FadeIntoFormation (.1f, .3f, 40);
		// The asserts expect the card above its final y of 50 after 10 frames and back at exactly
		// (100, 50, 0) after 40 in all.
		Engine.Step (10);
		Assert.True (card.transform.localPosition.y > 50);
		Engine.Step (30);
		Assert.Equal (new Vector3 (100, 50, 0), card.transform.localPosition);
		Assert.Equal (1, card.myCardImage.canvasRenderer.GetAlpha ());
		card.FadeOutOfFormation (.2f);
		Engine.Step (30);
		Assert.False (card.gameObject.activeSelf);
	}

	[Fact]
	public void CreatureHeartsFillTheFirstDurabilityHearts ()
	{
		CreatureHeartsManager hearts = Object.Instantiate (Host.BattleCard ()).GetComponent<BattleFormationCardItem> ().myCreatureHearts;
		hearts.DisplayCreatureHearts (2, 3);
		Assert.Equal (new[] { "heart 3", "heart 3", "heart 0" }, hearts.GetComponentsInChildren<Image> ().Select (i => i.sprite.name));
		hearts.ClearCreatureHearts ();
		// Destroy takes effect only at the end of a frame, so a step is needed before the heart
		// images are gone.
		Engine.Step ();
		Assert.Empty (hearts.GetComponentsInChildren<Image> ());
	}

	[Fact]
	public void TheCollectionsScreenShowsAPagePerFamilyAndFollowsTheScroll ()
	{
		var screen = CollectionsScreenUIManager.Instance;
		Run ("click CollectionsButton");
		Assert.Equal ("4 out of 10 cards collected", screen.unlockCardCountLabel.text);
		// Rarity order, Specials by cardID, Calavera (Muerto) on the Life page, Kitsune (Yokai) on Specials'.
		var slots = screen.collectionsLayoutGroup.GetComponentsInChildren<CollectionCardSlotItem> ();
		// The expected order is rarity order, Specials sorted by cardID, Calavera on the Life page
		// and Kitsune on the Specials page, as the note above says.
		Assert.Equal (new[] { 1, 0, 2, 3, 9, 8, 4, 5, 6, 7 }, slots.Select (s => s.myCard.cardID));
		// Only the owned cards 0, 2, 9 and 4 are expected in full white.
		Assert.Equal (new[] { 0, 2, 9, 4 }, slots.Where (s => s.GetComponent<Image> ().color.Equals (Color.white)).Select (s => s.myCard.cardID));
		Assert.Equal (new[] { "1/2", "1/2", "1/1", "0/1", "1/2", "0/2" }, screen.descriptionsScrollRect.content.GetComponentsInChildren<Text> ().Select (t => t.text));
		Assert.Equal (new[] { 1, .3f, .3f, .3f, .3f, .3f }, screen.paginatedDotView.GetComponentsInChildren<Image> ().Select (d => d.color.a));
		// With six page dots 0.2 apart, 0.45 lies nearest 0.4, the third page; that dot and that
		// description position are what the asserts expect.
		Run ("scroll collectionsScrollRect 0.45");
		Assert.Equal (new[] { .3f, .3f, 1, .3f, .3f, .3f }, screen.paginatedDotView.GetComponentsInChildren<Image> ().Select (d => d.color.a));
		Assert.Equal (.4f, screen.descriptionsScrollRect.horizontalNormalizedPosition);
		Assert.Equal (new[] { 2, 3, 9, 8 }, screen.collectionsLayoutGroup.GetComponentsInChildren<CollectionCardSlotItem> ().Select (s => s.myCard.cardID));
		Run ("click CollectionsScreenBackButton");
		Assert.True (Active ("homePanel"));
		Assert.False (screen.collectionsPanel.activeSelf);
		Run ("click CollectionsButton");
		// Opening the screen again must bring back all 10 slots and highlight the first dot again.
		Assert.Equal (10, screen.collectionsLayoutGroup.GetComponentsInChildren<CollectionCardSlotItem> ().Length);
		Assert.Equal (new[] { 1, .3f, .3f, .3f, .3f, .3f }, screen.paginatedDotView.GetComponentsInChildren<Image> ().Select (d => d.color.a));
	}

	[Fact]
	public void TheHelpBoxTogglesAndADroppedConnectionSendsTheCollectionsHome ()
	{
		Run ("click CollectionsButton", "click HelpButton");
		Assert.True (Active ("collectionScreenHelpBox"));
		Run ("click HelpButton");
		Assert.False (Active ("collectionScreenHelpBox"));
		Run ("network off");
		Assert.True (Active ("homePanel"));
		Assert.False (Active ("collectionsPanel"));
	}

	[Fact]
	public void CompressionTestShowsOneImageAtATimeAndWraps ()
	{
		var test = Object.Instantiate (Host.CompressionTest ()).GetComponent<CompressionTestManager> ();
		Engine.Step ();
		// Three calls starting from the first image are expected to show images 1, 2 and then 0,
		// wrapping, with exactly one active after each call.
		Assert.Equal (new[] { 1, 2, 0 }, Enumerable.Range (0, 3).Select (i => {
			test.CycleImages ();
			Assert.Single (test.images, image => image.activeSelf);
			return System.Array.FindIndex (test.images, image => image.activeSelf);
		}));
	}

	[Fact]
	public void TheUnlockScreenShowsTheCreatureAndBackRunsTheCallbackOnce ()
	{
		var unlock = CreatureUnlockUIManager.Instance;
		int closed = 0;
		unlock.ShowCreatureUnlockPanel (true, null, () => closed++);
		// The panel is expected to stay closed while no creature has been unlocked.
		Assert.False (unlock.creatureUnlockPanel.activeSelf);
		Game.newCreatureUnlocked = Game.masterCharacterDeck [9];
		UIManager.Instance.ChangeUIState (UIStateType.CreatureUnlock, true, false, null);
		Assert.Equal ("Drake", unlock.creatureName.text);
		Assert.Equal (512, unlock.creatureImage.sprite.texture.width);
		Assert.True (Active ("rewardTwirl"));
		Assert.False (Active ("homePanel"));
		Run ("click CreatureUnlockBackButton");
		Assert.False (Active ("creatureUnlockPanel"));
		Assert.False (Active ("rewardTwirl"));
		Assert.True (Active ("homePanel"));
		unlock.ShowCreatureUnlockPanel (false);
		// The callback passed when the panel opened runs once, and only when the panel is closed
		// with false.
		Assert.Equal (1, closed);
	}

	[Fact]
	public void TheDeckBuilderButtonOpensTheCreaturesTab ()
	{
		Game.newCreatureUnlocked = Game.masterCharacterDeck [9];
		UIManager.Instance.ChangeUIState (UIStateType.CreatureUnlock, true, false, null);
		Run ("click deckBuilderButton");
		Assert.True (Active ("deckBuilderPanel"));
		Assert.True (Active ("creaturesTab"));
		Assert.False (Active ("cardsTab"));
	}

	[Fact]
	public void ANewPlayerNamesThemselvesOnTheTutorialsProfileScreen ()
	{
		Assert.True (Active ("tutorialEnterButton"));
		Run ("type nameInputField Bob");
		// "Bob" has 3 characters, so the message is shown and the name stays "Player".
		Assert.Equal ("Your name can only have a length of 4-20 characters", MessageScreenUIManager.Instance.messageText.text);
		Assert.Equal ("Player", Game.playerStats.playerName);
		string output = Run ("click okButton", "type nameInputField Bobby", "click NextButton", "click tutorialEnterButton");
		Assert.Contains ("Analytics: edit_profile_name label=Player, value=Is now: Bobby", output);
		Assert.Equal ("Bobby", Game.playerStats.playerName);
		// One click on NextButton moves the leader from card 2 to card 4, the next owned card.
		Assert.Equal (4, Game.playerStats.leaderCardID);
		Assert.True (Game.playerStats.tutorialComplete);
		Assert.False (Active ("customizeProfilePanel"));
		Assert.True (Active ("homePanel"));
	}

	[Fact]
	public void NamesOfFourToTwentyCharactersAreTaken ()
	{
		string twenty = new string ('b', 20);
		// "Abc" (3 characters) is refused, "Abcd" (4) is taken, 21 characters are refused and keep
		// "Abcd", and exactly 20 are taken.
		Assert.Equal (new[] { "Player refused", "Abcd", "Abcd refused", twenty }, new[] { "Abc", "Abcd", twenty + "b", twenty }.Select (name => {
			Run ("type nameInputField " + name);
			string taken = Game.playerStats.playerName + (Active ("messagePanel") ? " refused" : "");
			// The message panel is closed after each name, so the next check of messagePanel
			// starts from hidden.
			MessageScreenUIManager.Instance.ShowMessagePanel (false, null, false);
			return taken;
		}));
	}

	[Fact]
	public void AvatarsWrapBothWaysAndClosingCommitsTheLeader ()
	{
		var profile = CustomizeProfileScreenUIManager.Instance;
		Assert.Equal ("SkyFinch card", profile.playerProfileImage.sprite.name);
		// The owned cards are 0, 2, 4 and 9, and the leader is 2: three clicks on Next go to 4, 9
		// and then wrap to 0, EmberPup. One click on Prev then wraps back to 9, Drake, which
		// BackButton commits as the leader.
		Run ("click NextButton", "click NextButton", "click NextButton");
		Assert.Equal ("EmberPup card", HUDUIManager.Instance.playerAvatar.sprite.name);
		Run ("click PrevButton", "click BackButton");
		Assert.Equal (9, Game.playerStats.leaderCardID);
		Run ("click ProfileButton");
		Assert.Equal ("Drake card", profile.playerProfileImage.sprite.name);
	}

	[Fact]
	public void SigningInPutsTheSocialPictureFirst ()
	{
		var profile = CustomizeProfileScreenUIManager.Instance;
		Run ("click FacebookButton");
		Assert.Equal ("ProfilePicture local-user", profile.playerProfileImage.sprite.name);
		Assert.False (Active ("facebookSection"));
		Assert.False (Active ("loadingPanel"));
		Assert.Equal ("local-user", Game.playerStats.facebookID);
		Run ("click BackButton", "click ProfileButton");
		Assert.True (Game.playerStats.useFBProfileImage);
		Assert.Equal ("ProfilePicture local-user", profile.playerProfileImage.sprite.name);
	}

	[Fact]
	public void TheDailyRewardTileShowsItsImageColourAndAmount ()
	{
		var tile = Object.Instantiate (Host.DailyReward ()).GetComponent<DailyRewardItem> ();
		tile.ChangeImage (Resources.Load<Sprite> ("CardImages/Drake_512"));
		Assert.Equal (new Vector2 (512, 512), tile.myCardImage.rectTransform.sizeDelta);
		tile.ChangeColor (Color.red);
		Assert.Equal (Color.red, tile.myCardImage.color);
		// 1 to 10 are expected as words and 12 as digits; the last 3, passed with true, is
		// expected as the digit "3".
		Assert.Equal ("ONE TWO THREE FOUR FIVE SIX SEVEN EIGHT NINE TEN 12 3", string.Join (" ", new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 3 }.Select ((n, i) => {
			tile.ChangeAmountText (n, i == 11);
			return tile.amountText.text;
		})));
	}

	[Fact]
	public void TheProjectileEndListenerDoesNothingWhenDespawned ()
	{
		var go = new GameObject ("ProjectileEnd");
		TriggeredDespawnerListener listener = go.AddComponent<TimedDespawnerListenerProjectileEnd> ();
		// One step runs Awake and Start on the listener; the step after Despawning lets any
		// end-of-frame destruction take place before the object is checked.
		Engine.Step ();
		string output = Capture (() => listener.Despawning (TriggeredSpawner.EventType.Visible, go.transform));
		Engine.Step ();
		Assert.Empty (output);
		Assert.True (go.activeSelf && go != null);
	}
}
