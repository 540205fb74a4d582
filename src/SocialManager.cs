/*
 * Wraps Facebook SDK calls: Start initialises the SDK, and CallFBLogin on success stores the
 * account id and its picture before calling onSuccess, while a failed login calls only onFail.
 */
using Facebook.Unity;
using UnityEngine;

public class SocialManager : SingletonPersistent<SocialManager>
{
	public Texture2D profileImage;
	// The signed-in account's id, kept for GameManager.ConnectFacebookIDToPlayer.
	public string userID;

	private void Start ()
	{
		FB.Init ();
	}

	public bool isFBInitialized ()
	{
		return FB.IsInitialized;
	}

	public bool IsFBLoggedIn ()
	{
		return FB.IsLoggedIn;
	}

	public void CallFBLogin (System.Action onSuccess, System.Action onFail)
	{
		FB.LogIn ((success, id) => {
			if (!success) {
				onFail ();
				return;
			}
			userID = id;
			profileImage = FB.ProfilePicture (id);
			onSuccess ();
		});
	}
}
