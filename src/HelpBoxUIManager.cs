using UnityEngine;

public class HelpBoxUIManager : Singleton<HelpBoxUIManager>
{
	public GameObject collectionScreenHelpBox;

	/// <summary>
	/// Shows the collections screen's help box, and hides it when pressed again.
	/// </summary>
	public void CollectionScreenHelpBoxButtonPressed ()
	{
		collectionScreenHelpBox.SetActive (!collectionScreenHelpBox.activeSelf);
	}
}
