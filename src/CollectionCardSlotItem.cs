using UnityEngine;
using UnityEngine.UI;

public class CollectionCardSlotItem : MonoBehaviour
{
	public Card myCard;

	public void AssignCard (Card card)
	{
		myCard = card;
		GetComponent<Image> ().sprite = GameManager.Instance.collectionSprites [card.cardID];
	}

	/// <summary>
	/// An owned card shows as it is, a missing one darkened.
	/// </summary>
	public void UpdateCardStatus (bool hasCard)
	{
		GetComponent<Image> ().color = hasCard ? Color.white : new Color (.25f, .25f, .25f, 1);
	}

	/// <summary>
	/// Hides the slot while its family's page, its grid cell among the active cells, is more than
	/// one page away from the scroll position.
	/// </summary>
	public void CheckOutOfBounds ()
	{
		Transform cell = transform.parent;
		int page = 0;
		int pages = 0;
		foreach (Transform child in cell.parent) {
			if (child.gameObject.activeSelf) {
				if (child == cell) {
					page = pages;
				}
				pages++;
			}
		}
		float scrollPage = CollectionsScreenUIManager.Instance.collectionsScrollRect.horizontalNormalizedPosition * (pages - 1);
		gameObject.SetActive (Mathf.Abs (page - scrollPage) <= 1);
	}
}
