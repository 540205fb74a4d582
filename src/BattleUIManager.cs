/*
 * Holds the battle screen's ad button and notice references.
 */
using UnityEngine.UI;

public class BattleUIManager : Singleton<BattleUIManager>
{
	public Button showAdButton;
	public Text noRewardAdText;
	public Text allRewardsUsedAdText;
	public Button loadRewardAdButton;
}
