public class BattleManager : Singleton<BattleManager>
{
	public static event System.Action<bool> onUpdateHealthBars;

	public BattleType currentBattleType;
	public bool showBattleAnimation = true;

	/// <summary>
	/// Every card on the field that is enabled updates its health bar.
	/// </summary>
	public void UpdateHealthBars ()
	{
		if (onUpdateHealthBars != null) {
			onUpdateHealthBars (true);
		}
	}
}
