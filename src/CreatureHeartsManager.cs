/*
 * Spawns heart icons under gridParent: one per level, the first durability hearts using the sprite
 * at index level and the rest sprite 0. For example, durability 2 and level 3 give two level-3
 * hearts and one empty heart. ClearCreatureHearts destroys the spawned icons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;

public class CreatureHeartsManager : MonoBehaviour {

	public GameObject gridParent;
	public GameObject creatureHeartPrefab;
	private List<GameObject> hearts; 

	public void DisplayCreatureHearts(int durability, int level){
		if (hearts == null) {
			hearts = new List<GameObject> ();
		}

		for (int i = 0; i < level; i++) {

			GameObject heartObject = Instantiate (creatureHeartPrefab);
			heartObject.transform.SetParent (gridParent.transform, false);
			
			if (i < durability) {
				heartObject.GetComponent<Image> ().sprite = GameManager.Instance.creatureHeartLevelSprites [level];
			} else {
				heartObject.GetComponent<Image> ().sprite = GameManager.Instance.creatureHeartLevelSprites [0];
			} 

			hearts.Add (heartObject);
		}

	}

	public void ClearCreatureHearts(){
		if (hearts != null) {
			for (int i = 0; i < hearts.Count; i++) {
				Destroy (hearts [i]);
			}
			hearts.Clear ();
		}
	}
}
