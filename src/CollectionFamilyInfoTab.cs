using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CollectionFamilyInfoTab : MonoBehaviour
{
	public FamilyType familyType;
	public Text countText;

	/// <summary>
	/// Writes "owned/total" for the family's enabled cards, grouped as the collections screen groups
	/// them: Specials with Yokai, Life with Muerto.
	/// </summary>
	public void UpdateCountText ()
	{
		Card[] family = (from x in GameManager.Instance.masterCharacterDeck where x.isEnabled && x.cardType != CardType.None && (x.family == familyType || (familyType == FamilyType.Specials && x.family == FamilyType.Yokai) || (familyType == FamilyType.Life && x.family == FamilyType.Muerto)) select x).ToArray ();
		int owned = family.Count (x => GameManager.Instance.currentCharacterDeck.Any (owned => owned.cardType == CardType.None && owned.cardID == x.cardID));
		countText.text = owned + "/" + family.Length;
	}
}
