/*
 * Shows or hides the reward twirl object through its active flag.
 */
using UnityEngine;

public class RewardTwirlManager : Singleton<RewardTwirlManager>
{
	public GameObject rewardTwirl;

	public void ShowRewardTwirl (bool show)
	{
		rewardTwirl.SetActive (show);
	}
}
