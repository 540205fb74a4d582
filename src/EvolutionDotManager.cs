using UnityEngine;
using UnityEngine.UI;

public class EvolutionDotManager : MonoBehaviour
{
	public Image[] dots;

	/// <summary>
	/// Shows evolution dots in the faction's colour and hides the rest.
	/// </summary>
	public void SetColors (FactionType faction, int evolution)
	{
		for (int i = 0; i < dots.Length; i++) {
			dots [i].gameObject.SetActive (i < evolution);
			dots [i].color = GameManager.Instance.factionColors [(int)faction];
		}
	}
}
