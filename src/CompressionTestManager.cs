using UnityEngine;

public class CompressionTestManager : MonoBehaviour {

	public GameObject [] images;

	private int currentImageIndex;

	// Use this for initialization
	void Start () {
		currentImageIndex = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Advances the index and wraps at the end. With 3 images, presses show 1, 2, 0 and so on. At
	/// least one image is needed.
	/// </summary>
	public void CycleImages(){
		currentImageIndex++;

		if (currentImageIndex >= images.Length) {
			currentImageIndex = 0;
		}

		for (int i = 0; i < images.Length; i++) {
			images [i].SetActive (false);
		}
		images [currentImageIndex].SetActive (true);
	}
}
