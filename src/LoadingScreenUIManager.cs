/*
 * Shows or hides the loading panel through its active flag.
 */
using UnityEngine;

public class LoadingScreenUIManager : Singleton<LoadingScreenUIManager>
{
	public GameObject loadingPanel;

	public void Loading (bool show)
	{
		loadingPanel.SetActive (show);
	}
}
