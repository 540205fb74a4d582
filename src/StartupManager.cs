/*
 * Sets the startup flag, survives the load of scene index 1, then clears the flag and destroys
 * itself after that scene loads.
 */
using UnityEngine;
using System.Collections;

public class StartupManager : MonoBehaviour
{
	public static bool IsStartup { get; private set; }
	
	void Start ()
	{
		IsStartup = true;
		Object.DontDestroyOnLoad( gameObject );
		Application.LoadLevel( 1 );
	}
	
	void OnLevelWasLoaded( int level )
	{
		StartCoroutine( DelayDestroy() );
	}
	
	IEnumerator DelayDestroy()
	{
		// Waits one frame, so code running in the loaded scene's first frame still reads IsStartup
		// as true.
		yield return null;
		IsStartup = false;
		Object.Destroy( gameObject );
	}
}
