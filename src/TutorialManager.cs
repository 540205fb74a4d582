/*
 * Once the first frame has passed, a player whose stats show the tutorial unfinished gets the
 * tutorial button and the profile screen. TutorialOfficiallyComplete sets that flag and hides
 * both.
 */
using System.Collections;
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>
{
	public GameObject tutorialEnterButton;

	private IEnumerator Start ()
	{
		// Waits a frame so every script's Start has run before the profile screen opens.
		yield return null;
		// GameManager's Awake reads playerStats, including this flag, from Resources JSON before
		// any Start runs.
		if (!GameManager.Instance.playerStats.tutorialComplete) {
			tutorialEnterButton.SetActive (true);
			CustomizeProfileScreenUIManager.Instance.customizeProfilePanel.SetActive (true);
			CustomizeProfileScreenUIManager.Instance.TutorialShowCustomizeProfileScreen ();
		}
	}

	public void TutorialOfficiallyComplete ()
	{
		GameManager.Instance.playerStats.tutorialComplete = true;
		tutorialEnterButton.SetActive (false);
		CustomizeProfileScreenUIManager.Instance.ShowCustomizeProfileScreenPanel (false);
	}
}
