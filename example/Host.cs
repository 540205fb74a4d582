// The host program: does the engine's part that the stand-in in stubs/ leaves to it. It builds the
// game's two levels in code, as the scenes and the inspector would, steps frames, and reads a user's
// commands from standard input (see the README).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Starts the game, then hands each line of standard input to Run until the input ends, when
	/// ReadLine gives null.
	/// </summary>
	static void Main ()
	{
		Start ();
		string line;
		while ((line = Console.ReadLine ()) != null) {
			Run (line);
		}
	}

	/// <summary>Starts the game afresh: level 0, which loads level 1.</summary>
	public static void Start ()
	{
		// Clearing first lets Start run again without stacking a second copy of each level.
		Engine.levels.Clear ();
		// Levels are listed in index order: Startup is level 0 and MainScene level 1.
		Engine.levels.Add (Startup);
		Engine.levels.Add (MainScene);
		Engine.Start ();
		// Runs five frames before the first command, the same count Run steps after each command
		// that acts.
		Engine.Step (5);
	}

	public static void Run (string line)
	{
		// Splits into at most three parts, so the last one keeps its spaces: "type nameInputField
		// Ann Lee" gives type, nameInputField and "Ann Lee". An empty line trims to "" and meets
		// the empty case.
		string[] words = line.Trim ().Split (' ', 3);
		try {
			switch (words [0]) {
			case "click":
				// Find throws when no such button exists, and the catch below prints the message.
				Find<Button> (words [1]).onClick.Invoke ();
				break;
			case "type":
				InputField field = Find<InputField> (words [1]);
				// A type command with no text sets the field to an empty string.
				field.text = words.Length > 2 ? words [2] : "";
				// Setting text does not end the edit, so onEndEdit is invoked by hand with the new
				// text, as when the player leaves the field.
				field.onEndEdit.Invoke (field.text);
				break;
			case "scroll":
				// The invariant culture makes "0.5" parse with a dot whatever the machine's
				// locale.
				Find<ScrollRect> (words [1]).horizontalNormalizedPosition = float.Parse (words [2], CultureInfo.InvariantCulture);
				break;
			case "frames":
				Engine.Step (int.Parse (words [1]));
				// Returns so the given count is the only stepping, without the five frames below.
				return;
			case "network":
				// Any word other than "on" turns the network off.
				Application.internetReachability = words [1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
				break;
			case "show":
				Show (GameObject.Find ("Canvas").transform, 0);
				// Returns before stepping, so looking at the screen never moves the game on.
				return;
			case "":
				return;
			default:
				throw new ArgumentException ("unknown command '" + words [0] + "'");
			}
			// Each command that acts is followed by five frames so its effects show before the
			// next one.
			Engine.Step (5);
		} catch (Exception e) {
			// Every failure, a missing word (index out of range), a bad number or an unknown
			// command, is printed and the loop reads on.
			Console.WriteLine ("Error: " + e.Message);
		}
	}

	static T Find<T> (string name)
	{
		GameObject go = GameObject.Find (name);
		// Gives default when no object has that name, so both a missing object and a missing
		// component end in the same error.
		T found = go == null ? default (T) : go.GetComponent<T> ();
		if (found == null) throw new ArgumentException ("no active " + typeof (T).Name + " named '" + name + "'");
		return found;
	}

	/// <summary>The renderer's plain stand-in: each active UI object with what it shows.</summary>
	static void Show (Transform t, int depth)
	{
		// Stopping at an inactive object also hides all of its children, since the recursion never
		// reaches them.
		if (!t.gameObject.activeSelf) return;
		// Indents two spaces per level; a Text at depth 2 prints as four spaces, its name and its
		// quoted text.
		string line = new string (' ', depth * 2) + t.name;
		Graphic graphic = t.GetComponent<Graphic> ();
		InputField field = t.GetComponent<InputField> ();
		if (graphic is Text) line += " \"" + ((Text)graphic).text + "\"";
		if (field != null) line += " [" + field.text + "]";
		if (graphic is Image && ((Image)graphic).sprite != null) line += " sprite: " + ((Image)graphic).sprite.name;
		// White is the default, so colour is listed only when it differs.
		if (graphic != null && !graphic.color.Equals (Color.white)) line += " colour: " + graphic.color;
		if (graphic != null && graphic.canvasRenderer.GetAlpha () != 1) line += " alpha: " + graphic.canvasRenderer.GetAlpha ();
		Console.WriteLine (line);
		// Enumerating a Transform yields its direct children.
		foreach (Transform child in t) Show (child, depth + 1);
	}

	static void Startup ()
	{
		// Level 0 holds only the startup manager.
		Node ("StartupManager", null).AddComponent<StartupManager> ();
	}

	static void MainScene ()
	{
		var game = Node ("GameManager", null).AddComponent<GameManager> ();
		// The art is named after the cards of the card list.
		JsonUtility.FromJsonOverwrite (Resources.Load<TextAsset> ("CardList").text, game);
		Card[] cards = game.masterCharacterDeck;
		// One colour per FactionType in enum order (Neutral, Fire, Water, Earth, Air), since
		// EvolutionDotManager indexes this array with the faction cast to int.
		game.factionColors = new[] { new Color (.6f, .6f, .6f, 1), new Color (.9f, .3f, .2f, 1), new Color (.2f, .5f, .9f, 1), new Color (.5f, .4f, .2f, 1), new Color (.7f, .9f, 1, 1) };
		// Art gives one sprite per card in list order, while CollectionCardSlotItem looks sprites
		// up by cardID, so the two agree only where each card's cardID equals its place in the
		// list.
		game.cardSprites = Art (cards, "card");
		game.collectionSprites = Art (cards, "collection");
		game.stackCardSprites = Art (cards, "stack");
		// Rows are indexed by cardID, so every creature's cardID must be below the number of
		// cards; non-creature rows stay null.
		game.creatureSprites = new Sprite[cards.Length, 3];
		foreach (Card card in cards.Where (c => c.cardType == CardType.Creature)) {
			// Level indices 0 to 2 get sprites named level 1 to 3.
			for (int level = 0; level < 3; level++) game.creatureSprites [card.cardID, level] = Blank (card.fileName + " level " + (level + 1));
		}
		// One icon per RangeType name in enum order, so an index from (int)range picks its icon.
		game.rangeIconSprites = Enum.GetNames (typeof (RangeType)).Select (r => Blank (r + " icon")).ToArray ();
		game.creatureHeartLevelSprites = Enumerable.Range (0, 4).Select (i => Blank ("heart " + i)).ToArray ();
		Node ("AdvertisingManager", null).AddComponent<AdvertisingManager> ();
		Node ("AnalyticsManager", null).AddComponent<AnalyticsManager> ();
		Node ("SocialManager", null).AddComponent<SocialManager> ();
		Node ("BattleManager", null).AddComponent<BattleManager> ();
		var ui = Node ("UIManager", null).AddComponent<UIManager> ();
		var tutorial = Node ("TutorialManager", null).AddComponent<TutorialManager> ();

		Transform canvas = Node ("Canvas", null).transform;
		// G sets ui.homePanel to this node by reflection.
		Transform home = G (ui, "homePanel", canvas).transform;
		// Leaves Home hidden and pushes it on the history, so going back returns to Home.
		B ("CollectionsButton", home, () => UIManager.Instance.ChangeUIState (UIStateType.Collections, true, false, null));
		B ("ProfileButton", home, () => CustomizeProfileScreenUIManager.Instance.ShowCustomizeProfileScreenPanel (true));
		var hud = Manager<HUDUIManager> (canvas);
		C<Image> (hud, "playerAvatar", hud.transform);

		var collections = Manager<CollectionsScreenUIManager> (canvas);
		// The collections panel starts hidden; its manager shows it on entering the state.
		Transform panel = G (collections, "collectionsPanel", collections.transform, false).transform;
		ScrollRect scroll = C<ScrollRect> (collections, "collectionsScrollRect", panel);
		collections.collectionsScrollRectSnap = scroll.gameObject.AddComponent<ScrollRectSnapToTargetJust> ();
		scroll.content = (RectTransform)G (collections, "collectionsLayoutGroup", scroll.transform).transform;
		// Every change of scroll position calls OnScroll, whatever the new value.
		scroll.onValueChanged.AddListener (position => collections.OnScroll ());
		ScrollRect descriptions = C<ScrollRect> (collections, "descriptionsScrollRect", panel);
		collections.descriptionScrollRectSnap = descriptions.gameObject.AddComponent<ScrollRectSnapToTargetJust> ();
		descriptions.content = (RectTransform)Node ("descriptions", descriptions.transform).AddComponent<GridLayoutGroup> ().transform;
		// Muerto and Yokai show on the Life and Specials pages.
		collections.familyOrder = Enum.GetValues<FamilyType> ().Where (f => f != FamilyType.Muerto && f != FamilyType.Yokai).ToList ();
		foreach (FamilyType family in collections.familyOrder) {
			// One tab per family in familyOrder, that is twelve of the fourteen families.
			var tab = Node (family + "Tab", descriptions.content).AddComponent<CollectionFamilyInfoTab> ();
			tab.familyType = family;
			C<Text> (tab, "countText", tab.transform);
		}
		C<Text> (collections, "unlockCardCountLabel", panel);
		C<PaginationDotView> (collections, "paginatedDotView", panel).dotPrefab = Prefab<Image> ("dot");
		collections.collectionsSlotPrefab = Prefab<Image> ("collectionsSlot");
		collections.collectionsSlotPrefab.AddComponent<CollectionCardSlotItem> ();
		collections.collectionsGridCellPrefab = Prefab<GridLayoutGroup> ("familyGridCell");
		B ("CollectionsScreenBackButton", panel, collections.CollectionsScreenBackButtonPressed);
		B ("HelpButton", panel, collections.HelpButtonPressed);
		var help = Manager<HelpBoxUIManager> (canvas);
		// The help box is a field of HelpBoxUIManager but sits inside the collections panel, so it
		// can show only while that panel is active.
		G (help, "collectionScreenHelpBox", panel, false);

		var unlock = Manager<CreatureUnlockUIManager> (canvas);
		// The twirl manager's node sits under the unlock manager's node.
		var twirl = Manager<RewardTwirlManager> (unlock.transform);
		G (twirl, "rewardTwirl", twirl.transform, false);
		panel = G (unlock, "creatureUnlockPanel", unlock.transform, false).transform;
		C<Image> (unlock, "creatureImage", panel);
		C<Text> (unlock, "creatureLevel", panel);
		C<Text> (unlock, "creatureName", panel);
		C<Button> (unlock, "deckBuilderButton", panel).onClick.AddListener (unlock.DeckBuilderButtonPressed);
		B ("CreatureUnlockBackButton", panel, unlock.CreatureUnlockBackButtonPressed);

		var deckBuilder = Manager<DeckBuilderUIManager> (canvas);
		panel = G (deckBuilder, "deckBuilderPanel", deckBuilder.transform, false).transform;
		G (deckBuilder, "creaturesTab", panel, false);
		// The cards tab starts active and the creatures tab hidden; CreaturesTabPressed swaps the
		// two.
		G (deckBuilder, "cardsTab", panel);

		var profile = Manager<CustomizeProfileScreenUIManager> (canvas);
		panel = G (profile, "customizeProfilePanel", profile.transform, false).transform;
		C<InputField> (profile, "nameInputField", panel).onEndEdit.AddListener (profile.PlayerNameEditEnd);
		C<Image> (profile, "playerProfileImage", panel);
		B ("FacebookButton", G (profile, "facebookSection", panel).transform, profile.FacebookButtonPressed);
		B ("NextButton", panel, profile.NextButtonPressed);
		B ("PrevButton", panel, profile.PrevButtonPressed);
		B ("BackButton", panel, profile.BackButtonPressed);
		// This button is a field of TutorialManager, yet it sits in the profile panel and calls
		// the profile's handler.
		G (tutorial, "tutorialEnterButton", panel, false).AddComponent<Button> ().onClick.AddListener (profile.TutorialEnterButtonPressed);
		AdButtons (profile, G (profile, "adButtonsPanel", panel).transform, profile.AppLovinShowRewardAdButtonPressed, profile.AppLovinLoadRewardAdButtonPressed);

		var battle = Manager<BattleUIManager> (canvas);
		// The battle panel is made with Node, so no field holds it; its four ad objects stay
		// hidden under it.
		AdButtons (battle, Node ("battlePanel", battle.transform, false).transform, () => AdvertisingManager.Instance.ShowAdvertisementForReward (), null);

		var loading = Manager<LoadingScreenUIManager> (canvas);
		G (loading, "loadingPanel", loading.transform, false);
		var message = Manager<MessageScreenUIManager> (canvas);
		panel = G (message, "messagePanel", message.transform, false).transform;
		C<Text> (message, "messageText", panel);
		// OK hides the panel, clears the text to null and hides itself.
		C<Button> (message, "okButton", panel).onClick.AddListener (() => message.ShowMessagePanel (false, null, false));
	}

	static void AdButtons (object owner, Transform panel, Action show, Action load)
	{
		// The owner needs public fields with these four names and matching types, as
		// BattleUIManager and the profile screen declare.
		C<Button> (owner, "showAdButton", panel).onClick.AddListener (show);
		C<Text> (owner, "noRewardAdText", panel).text = "No reward available";
		C<Text> (owner, "allRewardsUsedAdText", panel).text = "All rewards used today";
		C<Button> (owner, "loadRewardAdButton", panel).onClick.AddListener (load);
	}

	/// <summary>The battle formation card, as a prefab.</summary>
	public static GameObject BattleCard ()
	{
		GameObject go = Node ("BattleFormationCard", null);
		go.AddComponent<Image> ().sprite = Blank ("blank card");
		var card = go.AddComponent<BattleFormationCardItem> ();
		Transform t = go.transform;
		// The curve rises from 0 to 1 at half time and falls back to 0 at the end.
		card.animCurve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (.5f, 1), new Keyframe (1, 0));
		C<Image> (card, "colorOverlay", t);
		C<Image> (card, "buffAttackColorOverlay", t);
		C<Image> (card, "buffDefenseColorOverlay", t);
		G (card, "shadowQuad", t);
		Transform container = G (card, "myCreatureCardImageContainer", t).transform;
		C<Image> (card, "myCreatureCardImage", container);
		C<Image> (card, "myCreatureCardBackground", container);
		// The health fill image is a child of the health bar slider.
		C<Image> (card, "myCardHealthFill", C<Slider> (card, "myCardHealthBar", t).transform);
		C<Slider> (card, "myCreatureHealthBar", t);
		C<Text> (card, "myStackCardQuantityText", t);
		// Five rarity stars, made with Node and set in one array rather than field by field.
		card.myRarityStars = Enumerable.Range (0, 5).Select (i => Node ("star", t).AddComponent<Image> ()).ToArray ();
		var hearts = C<CreatureHeartsManager> (card, "myCreatureHearts", t);
		// The hearts grid is the hearts object itself.
		hearts.gridParent = hearts.gameObject;
		hearts.creatureHeartPrefab = Prefab<Image> ("heart");
		C<Image> (card, "myRangeIcon", C<Image> (card, "myRangeBox", t).transform);
		C<Text> (card, "myCardLevelText", t);
		card.myAnimator = go.AddComponent<Animator> ();
		var dots = C<EvolutionDotManager> (card, "evolveDots", t);
		// Three dots; EvolutionDotManager shows those below the evolution count, so evolution 2
		// shows two.
		dots.dots = Enumerable.Range (0, 3).Select (i => Node ("evolutionDot", dots.transform).AddComponent<Image> ()).ToArray ();
		return Engine.Prefab (go);
	}

	/// <summary>The daily reward tile, as a prefab.</summary>
	public static GameObject DailyReward ()
	{
		var item = Node ("DailyRewardItem", null).AddComponent<DailyRewardItem> ();
		C<Image> (item, "myCardImage", item.transform);
		C<Text> (item, "amountText", item.transform);
		return Engine.Prefab (item.gameObject);
	}

	/// <summary>The compression test with its three images, as a prefab.</summary>
	public static GameObject CompressionTest ()
	{
		var test = Node ("CompressionTestManager", null).AddComponent<CompressionTestManager> ();
		// Three image nodes, only the first active.
		test.images = Enumerable.Range (0, 3).Select (i => Node ("image" + i, test.transform, i == 0)).ToArray ();
		return Engine.Prefab (test.gameObject);
	}

	static Sprite Blank (string name)
	{
		// The label goes on a 64 by 64 texture, and the sprite covers all of it with its pivot at
		// the centre.
		return Sprite.Create (new Texture2D (64, 64) { name = name }, new Rect (0, 0, 64, 64), new Vector2 (.5f, .5f));
	}

	static Sprite[] Art (Card[] cards, string kind)
	{
		return cards.Select (c => Blank (c.fileName + " " + kind)).ToArray ();
	}

	static GameObject Prefab<T> (string name) where T : Component, new()
	{
		GameObject go = Node (name, null);
		go.AddComponent<T> ();
		return Engine.Prefab (go);
	}

	static GameObject Node (string name, Transform parent, bool active = true)
	{
		var go = new GameObject (name);
		// Passing false keeps local position and scale; a null parent leaves the object at the
		// root.
		go.transform.SetParent (parent, false);
		go.SetActive (active);
		return go;
	}

	static T Manager<T> (Transform parent) where T : Component, new()
	{
		// The node is named after the manager's type.
		return Node (typeof (T).Name, parent).AddComponent<T> ();
	}

	static void B (string name, Transform parent, Action onClick)
	{
		Node (name, parent).AddComponent<Button> ().onClick.AddListener (onClick);
	}

	/// <summary>A child named after the field of owner that it fills, as the inspector wires it.</summary>
	static GameObject G (object owner, string field, Transform parent, bool active = true)
	{
		GameObject go = Node (field, parent, active);
		// GetField finds public fields only; a name with no such field gives null, and SetValue on
		// it throws NullReferenceException.
		owner.GetType ().GetField (field).SetValue (owner, go);
		return go;
	}

	static T C<T> (object owner, string field, Transform parent, bool active = true) where T : Component, new()
	{
		T component = Node (field, parent, active).AddComponent<T> ();
		// The field's type must accept a T, or SetValue throws ArgumentException.
		owner.GetType ().GetField (field).SetValue (owner, component);
		return component;
	}
}
