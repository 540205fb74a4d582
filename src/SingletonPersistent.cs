using UnityEngine;

/// <summary>
/// Keeps its object across level loads and removes a second copy. A subclass that declares its own
/// Awake hides this one.
/// </summary>
public class SingletonPersistent<T> : Singleton<T> where T : MonoBehaviour
{
	protected virtual void Awake ()
	{
		if (Instance != this) {
			Destroy (gameObject);
			return;
		}
		DontDestroyOnLoad (gameObject);
	}
}
