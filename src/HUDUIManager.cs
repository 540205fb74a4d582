/*
 * Holds the HUD's avatar image and sets its sprite.
 */
using UnityEngine.UI;

public class HUDUIManager : Singleton<HUDUIManager>
{
	public Image playerAvatar;

	public void SetPlayerAvatar (UnityEngine.Sprite avatar)
	{
		playerAvatar.sprite = avatar;
	}
}
