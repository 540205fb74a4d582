// Stand-in for the social sign-in SDK; the sign-in service can't be reached here, so signing in
// succeeds with a local account whose picture is blank.
using System;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		internal static void Clear () { IsInitialized = IsLoggedIn = false; }

		public static void Init () { IsInitialized = true; }

		/// <summary>Calls back with whether it succeeded and the account's id.</summary>
		public static void LogIn (Action<bool, string> callback)
		{
			IsLoggedIn = IsInitialized;
			callback (IsLoggedIn, IsLoggedIn ? "local-user" : null);
		}

		public static Texture2D ProfilePicture (string userId)
		{
			return new Texture2D (128, 128) { name = "ProfilePicture " + userId };
		}
	}
}
