/*
 * Shows one dot per page under this object: InitWithDotCount destroys the old dots, makes count
 * copies of dotPrefab and selects the first, and UpdateWithSelectedIndex leaves the chosen dot
 * opaque and dims the rest to 30% alpha. The prefab needs an Image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PaginationDotView : MonoBehaviour
{
	public GameObject dotPrefab;

	private List<GameObject> dots = new List<GameObject> ();

	/// <summary>
	/// Makes count dots, the first one selected.
	/// </summary>
	public void InitWithDotCount (int count)
	{
		Reset ();
		for (int i = 0; i < count; i++) {
			GameObject dot = Instantiate (dotPrefab);
			dot.transform.SetParent (transform, false);
			dots.Add (dot);
		}
		UpdateWithSelectedIndex (0);
	}

	public void Reset ()
	{
		foreach (GameObject dot in dots) {
			Destroy (dot);
		}
		dots.Clear ();
	}

	public void UpdateWithSelectedIndex (int index)
	{
		for (int i = 0; i < dots.Count; i++) {
			dots [i].GetComponent<Image> ().color = i == index ? Color.white : new Color (1, 1, 1, .3f);
		}
	}
}
