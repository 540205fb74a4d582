/*
 * Switches the main scene's screens among four states. ChangeUIState hides the current screen when
 * asked, pushes it on a history stack unless clearHistory is set, then shows the new one and calls
 * onComplete. ReturnToPreviousUIState hides the current screen and pops the last one, falling back
 * to Home when the stack is empty. ShowState maps each state to its panel, mostly through the
 * other screens' singletons.
 */
using System.Collections.Generic;
using UnityEngine;

public enum UIStateType { Home, Collections, CreatureUnlock, DeckBuilder }

/// <summary>
/// Moves between the screens of the main scene and remembers the states it left. The game starts
/// on Home.
/// </summary>
public class UIManager : Singleton<UIManager>
{
	public GameObject homePanel;

	private UIStateType currentState = UIStateType.Home;
	private Stack<UIStateType> history = new Stack<UIStateType> ();

	public void ChangeUIState (UIStateType newState, bool hideCurrentState, bool clearHistory, System.Action onComplete)
	{
		if (hideCurrentState) {
			ShowState (currentState, false);
		}
		if (clearHistory) {
			history.Clear ();
		} else {
			history.Push (currentState);
		}
		currentState = newState;
		ShowState (currentState, true);

		if (onComplete != null) {
			onComplete ();
		}
	}

	public void ReturnToPreviousUIState ()
	{
		ShowState (currentState, false);
		currentState = history.Count > 0 ? history.Pop () : UIStateType.Home;
		ShowState (currentState, true);
	}

	private void ShowState (UIStateType state, bool show)
	{
		switch (state) {
		case UIStateType.Home:
			homePanel.SetActive (show);
			break;
		case UIStateType.Collections:
			CollectionsScreenUIManager.Instance.ShowMainCollectionsPanel (show);
			break;
		case UIStateType.CreatureUnlock:
			CreatureUnlockUIManager.Instance.ShowCreatureUnlockPanel (show);
			break;
		case UIStateType.DeckBuilder:
			DeckBuilderUIManager.Instance.deckBuilderPanel.SetActive (show);
			break;
		}
	}
}
