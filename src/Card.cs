/// <summary>
/// Defines the card data shared by the game: the enums that classify a card and a battle, a
/// serializable grid position, and Card, a serializable record whose fields JsonUtility fills by
/// name from the card list. Enum order matters wherever code casts a value to int, as with
/// FactionType and factionColors.
/// </summary>
public enum CardType { None, Creature, BaseCard, StackCard, CreaturePart }

public enum CardBattleStateType { None, Alive, Dying, Dead }

public enum BattleType { Normal, PVPCreatureBattle, PVPEventBattle }

public enum FamilyType { Beast, Bird, Bug, Dragon, Fish, Golem, Life, Muerto, Plant, Robot, Specials, Spirit, Undead, Yokai }

public enum FactionType { Neutral, Fire, Water, Earth, Air }

public enum RangeType { Melee, Ranged, Magic }

[System.Serializable]
public struct GridPosition
{
	public int row;
	public int column;

	public GridPosition (int row, int column)
	{
		this.row = row;
		this.column = column;
	}
}

[System.Serializable]
public class Card
{
	public int cardID;
	public string cardName;
	public string fileName;
	public CardType cardType;
	public FactionType faction;
	public RangeType range;
	public FamilyType family;
	public int rarity;
	public int level;
	public int evolution;
	public int health;
	public int attack;
	public int defense;
	public int creatureWidth;
	public int creatureHeight;
	public int creatureDurability;
	public bool isEnabled;
}
