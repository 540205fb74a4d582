using UnityEngine;
using UnityEngine.UI;

public class MessageScreenUIManager : Singleton<MessageScreenUIManager>
{
	public GameObject messagePanel;
	public Text messageText;
	public Button okButton;

	/// <summary>
	/// With showOKButton the player closes the message with the OK button.
	/// </summary>
	public void ShowMessagePanel (bool show, string message, bool showOKButton)
	{
		messagePanel.SetActive (show);
		messageText.text = message;
		okButton.gameObject.SetActive (showOKButton);
	}
}
