/*
 * Shows a popup for a newly unlocked creature. With no card given it falls back to
 * GameManager.newCreatureUnlocked, and if that is null the call returns before changing the panel.
 * Closing unloads the sprite and runs the stored close callback once.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using UnityEngine.UI;
using System.Collections.Generic;

public class CreatureUnlockUIManager : Singleton<CreatureUnlockUIManager> {

	public GameObject creatureUnlockPanel;
	public Image creatureImage;
	public Text creatureLevel;
	public Text creatureName;
	public Button deckBuilderButton;

	/// <summary>
	/// Kept across show and hide, replaced only by a non-null onComplete, and cleared after it runs
	/// so it fires once.
	/// </summary>
	private System.Action onCloseScreen;


	public void ShowCreatureUnlockPanel (bool show, Card creature = null, System.Action onComplete = null) {

		if (onComplete != null) {
			onCloseScreen = onComplete;
		}

		if (creature == null) {
			if (show) {
				if (GameManager.Instance.newCreatureUnlocked != null) {
					creature = GameManager.Instance.newCreatureUnlocked;
				} else {
					return;
				}
			}
		}
		
		creatureUnlockPanel.SetActive(show);
		RewardTwirlManager.Instance.ShowRewardTwirl(show);
		if (show) {

			creatureName.text = creature.cardName;
			// Loaded from Resources at "CardImages/<fileName>_512" and released with
			// Resources.UnloadAsset when the panel closes.
			creatureImage.sprite = Resources.Load<Sprite> ("CardImages/" + creature.fileName + "_512");

		} else {
			creatureUnlockPanel.SetActive(false);
			Resources.UnloadAsset(creatureImage.sprite);
			if (onCloseScreen != null) {
				onCloseScreen.Invoke ();
				onCloseScreen = null;
			}
		}
	}

	public void CreatureUnlockBackButtonPressed(){
		UIManager.Instance.ReturnToPreviousUIState ();
	}

	public void DeckBuilderButtonPressed () {
		UIManager.Instance.ChangeUIState (UIStateType.DeckBuilder, false, false, null);
		StartCoroutine (SetDeckBuilderToCreatureTab ());
	}

	private IEnumerator SetDeckBuilderToCreatureTab () {
		// Waiting for the end of the frame lets the deck builder state finish switching before its
		// creature tab is selected.
		yield return new WaitForEndOfFrame ();
		DeckBuilderUIManager.Instance.CreaturesTabPressed ();
	}
}
