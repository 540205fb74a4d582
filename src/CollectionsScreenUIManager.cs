/*
 * Builds and tears down the collection screen, which shows one page of card slots per card family
 * next to a matching description page. ShowMainCollectionsPanel(true) starts the PopulateDeck
 * coroutine. PopulateDeck clears earlier objects, walks the families in familyOrder (or enum order
 * when that list is empty), reorders the description cells to match, and creates a grid cell plus
 * one slot per enabled card, marking the cards the player owns. Paging is driven by the index
 * callback of collectionsScrollRectSnap, which moves the dots and the description scroller to the
 * same page. Three lists own every spawned object, and ClearDeck destroys them. Losing the
 * connection while the panel is open returns to Home.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using I2.Loc;

public class CollectionsScreenUIManager : Singleton<CollectionsScreenUIManager>
{

	public GameObject collectionsPanel;
	public GameObject collectionsSlotPrefab;
	public GameObject collectionsEmptySlotPrefab;
	public GameObject collectionsLayoutGroup;
	public GameObject collectionsGridCellPrefab;
	public ScrollRect collectionsScrollRect;

	public ScrollRect descriptionsScrollRect;

	public ScrollRectSnapToTargetJust collectionsScrollRectSnap;
	public ScrollRectSnapToTargetJust descriptionScrollRectSnap;

	public Text unlockCardCountLabel;

	public PaginationDotView paginatedDotView;

	public List<FamilyType> familyOrder;

	[Header("Help Boxes")]
	public HelpBoxItemComponents [] helpBoxItems;

	/// <summary>
	/// collectionsCardObjects and collectionsCardItems grow together, one entry per slot in the
	/// same order; familyCellElements holds the per-family grid cells. ClearDeck destroys and
	/// empties all three.
	/// </summary>
	private List<GameObject> collectionsCardObjects;
	private List <GameObject> familyCellElements;
	private List<CollectionCardSlotItem> collectionsCardItems;

	private Vector3 gridStartLoc;

	/// <summary>
	/// The lists are created here, before Start or any panel call, so ClearDeck and OnScroll never
	/// see a null list.
	/// </summary>
	private void Awake(){
		collectionsCardObjects = new List <GameObject>();
		collectionsCardItems = new List<CollectionCardSlotItem>();
		familyCellElements = new List <GameObject>();

	}

	// Use this for initialization
	private void Start ()
	{
		collectionsScrollRectSnap.onIndexChange = CollectionsViewIndexChanged;
	}

	private void OnEnable(){
		// Subscribing on enable and unsubscribing on disable means a disabled manager gets no
		// connection callbacks.
		GameManager.onIsConnected += ConnectionStatusChanged;	
	}

	private void OnDisable(){
		GameManager.onIsConnected -= ConnectionStatusChanged;
	}
	
	// Update is called once per frame
	private void LateUpdate ()
	{
	}


	private void ConnectionStatusChanged(bool isConnected){
		// Reacts only while the panel is visible, so a dropped connection elsewhere does not force
		// the Home screen.
		if (!isConnected && collectionsPanel.activeSelf) {
			//lose connection, back to home
			UIManager.Instance.ChangeUIState (UIStateType.Home, true, true, null);
		}
	}

	public void ShowMainCollectionsPanel (bool show)
	{
		collectionsPanel.SetActive (show);
		if (show) {
			// The loading overlay stays up until the last steps of PopulateDeck turn it off.
			LoadingScreenUIManager.Instance.Loading (true);
			StartCoroutine (PopulateDeck (GameManager.Instance.currentCharacterDeck));
		} else {
			ClearDeck ();
		}
	}

	public void OnScroll(){

		// Each slot checks itself against the visible area.
		foreach(CollectionCardSlotItem card in collectionsCardItems)
		{
			card.CheckOutOfBounds();
		}

	}	
		
	public void CollectionsViewIndexChanged(int index){
		paginatedDotView.UpdateWithSelectedIndex(index);
		// Keeps the description scroller on the same page index as the card grid.
		descriptionScrollRectSnap.JumpToIndex(index);

		DeactivateInactiveCards(index);

	}


	public void DeactivateInactiveCards(int index){

		// An empty familyOrder pages the families in enum order, as PopulateDeck does.
		FamilyType family = familyOrder.Count > 0 ? familyOrder[index] : (FamilyType)index;
		foreach(CollectionCardSlotItem card in collectionsCardItems)
		{
			if(card.myCard.family == family || (card.myCard.family == FamilyType.Muerto && family == FamilyType.Life))
			{
			}
		}

	}

	private IEnumerator PopulateDeck (Card[] cards)
	{
		// Waiting one frame lets the panel activation and loading overlay take effect before the
		// heavy build starts.
		yield return null;

		ClearDeck ();

		int emptyFamilies = 0;

		bool usingCustomOrder = familyOrder.Count > 0;
		// Without a custom order, indices 0 to 13 are cast straight to FamilyType.
		int familyCountUpperBound = usingCustomOrder ? familyOrder.Count : 14;
		paginatedDotView.InitWithDotCount(familyCountUpperBound);

		//for each family type
		for (int i = 0; i < familyCountUpperBound; i++) {

			FamilyType targetFamily;

			if (usingCustomOrder) {
				targetFamily = familyOrder[i];
			} else {
				targetFamily = (FamilyType)i;
			}

			//look for matching description, update item counts
			Transform descriptionCell = GetSiblingOfFamilyType (targetFamily);
			descriptionCell.GetComponent<CollectionFamilyInfoTab>().UpdateCountText();
			// Moving the description cell to sibling index i gives it the same order as the grid
			// cell made in this pass, so page i of both scrollers shows the same family.
			descriptionCell.SetSiblingIndex(i);

			//make an empty grid layout for each family
			GameObject familyGridCell = Instantiate (collectionsGridCellPrefab);
			familyGridCell.transform.SetParent (collectionsLayoutGroup.transform, false);
			
			familyCellElements.Add (familyGridCell);

			//FamilyType includes species
			//specials-yokai are recorded as separate family
			//muertos - life similar edge case
			List<Card> familySpeciesCollection = (from x in GameManager.Instance.masterCharacterDeck where (x.family == targetFamily || (targetFamily == FamilyType.Specials && x.family == FamilyType.Yokai) || (targetFamily == FamilyType.Life && x.family == FamilyType.Muerto)) select x).ToList ();

			// Specials also collect Yokai cards and Life also collects Muerto cards; disabled
			// cards are then dropped.
			familySpeciesCollection = (from x in familySpeciesCollection where (x.isEnabled == true) select x).ToList ();

			// An empty family is hidden in both scrollers and the dots are rebuilt on each one,
			// e.g. 14 families with two empty give 13 dots and then 12.
			if (familySpeciesCollection.Count <= 0) {
				familyGridCell.SetActive(false);
				descriptionCell.gameObject.SetActive(false);
				emptyFamilies++;

				paginatedDotView.Reset();
				paginatedDotView.InitWithDotCount(familyCountUpperBound - emptyFamilies);
			}else if (familySpeciesCollection.Count == 8) {
				GridLayoutGroup targetGrid = familyGridCell.GetComponent<GridLayoutGroup>();

				if (targetGrid == null) {
					Debug.LogError ("ERROR! Target Grid for Special Family is null");
				} else {
					targetGrid.constraintCount = 2;
				}
			}
				
			// Specials are sorted by cardID and every other family by rarity.
			if (targetFamily != FamilyType.Specials) {
				familySpeciesCollection = (from x in familySpeciesCollection orderby x.rarity select x).ToList ();
			} else {
				familySpeciesCollection = (from x in familySpeciesCollection orderby x.cardID select x).ToList ();
			}

			//populate with slot items
			for (int j = 0; j < familySpeciesCollection.Count; j++) {
				// Master entries typed CardType.None get no slot.
				if (familySpeciesCollection[j].cardType == CardType.None) {
					continue;
				}
				//determine if card is in currentCharacterDeck
				bool hasCard = false;

				// Ownership is a linear scan of the player's deck by cardID, and only deck entries
				// typed CardType.None are compared.
				for (int k = 0; k < cards.Length; k++) {

					if (cards [k].cardType == CardType.None) {

						if (familySpeciesCollection[j].cardID == cards[k].cardID) {
							hasCard = true;
						}
					}

				}


				GameObject newCardObject = Instantiate (collectionsSlotPrefab);
				newCardObject.transform.SetParent (familyGridCell.transform, false);
				CollectionCardSlotItem newCardObjectDeckCard = newCardObject.GetComponent<CollectionCardSlotItem> ();
				newCardObjectDeckCard.AssignCard (familySpeciesCollection [j]);
				newCardObjectDeckCard.UpdateCardStatus (hasCard);

				collectionsCardObjects.Add (newCardObject);
				collectionsCardItems.Add(newCardObjectDeckCard);
			}				
				
		}
			
		//disable/enable grid layout to force refresh on layout
		descriptionsScrollRect.content.GetComponent<GridLayoutGroup>().enabled = false;
		descriptionsScrollRect.content.GetComponent<GridLayoutGroup>().enabled = true;


		gridStartLoc = collectionsLayoutGroup.GetComponent<RectTransform> ().position;
		
		LoadingScreenUIManager.Instance.Loading (false);
		unlockCardCountLabel.text = UnlockedCardCountString ();
	}

	private void ClearDeck ()
	{
		//force scrollrect position to 0
		collectionsScrollRect.horizontalNormalizedPosition = 0f;
		descriptionsScrollRect.horizontalNormalizedPosition = 0f;

		for (int i = 0; i < collectionsCardObjects.Count; i++) {
			Destroy (collectionsCardObjects [i]);
		}
		foreach (GameObject g in familyCellElements) {
			Destroy (g);
		}
		collectionsCardObjects.Clear ();
		collectionsCardItems.Clear();
		familyCellElements.Clear();

		// Also destroys every child left under the card scroller's content, including objects not
		// tracked in the lists.
		foreach (Transform child in collectionsScrollRect.content) {
			GameObject.Destroy (child.gameObject);
		}
	}

	public void CollectionsScreenBackButtonPressed(){
		// Acts only while the panel is in the active hierarchy, and resets the dots and both snap
		// helpers before leaving.
		if (collectionsPanel.activeInHierarchy) {
			paginatedDotView.Reset();
			collectionsScrollRectSnap.Clear();
			descriptionScrollRectSnap.Clear();
			UIManager.Instance.ChangeUIState (UIStateType.Home, true, true, null);
		}
	}
		
	private string UnlockedCardCountString(){

		// Distinct IDs make duplicates count once: deck IDs 3, 3, 7 against 20 enabled master
		// cards give 2 out of 20.
		int unlockedCardCount = (from x in GameManager.Instance.currentCharacterDeck select x.cardID).Distinct ().Count();

		int allPossibleCards = (from x in GameManager.Instance.masterCharacterDeck where x.isEnabled == true select x).Count();

		return unlockedCardCount + " " + ScriptLocalization.Get("hOutOf") + " " + allPossibleCards + " " + ScriptLocalization.Get("hCardsCollected");
	}

	/// <summary>
	/// Linear search returning the first description child whose tab has the family, or null when
	/// none matches.
	/// </summary>
	private Transform GetSiblingOfFamilyType (FamilyType type)
	{
		foreach (Transform child in descriptionsScrollRect.content) {

			if (child.GetComponent<CollectionFamilyInfoTab> ().familyType == type) {
				return child;
			}
		}

		return null;
	} 


	public void HelpButtonPressed ()
	{
		HelpBoxUIManager.Instance.CollectionScreenHelpBoxButtonPressed ();
	}
}
