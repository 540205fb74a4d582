/*
 * Holds the deck builder's panel and tabs; CreaturesTabPressed shows creatures and hides cards.
 */
using UnityEngine;

public class DeckBuilderUIManager : Singleton<DeckBuilderUIManager>
{
	public GameObject deckBuilderPanel;
	public GameObject creaturesTab;
	public GameObject cardsTab;

	public void CreaturesTabPressed ()
	{
		creaturesTab.SetActive (true);
		cardsTab.SetActive (false);
	}
}
