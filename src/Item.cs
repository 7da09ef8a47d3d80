/// <summary>
/// The things the player can be given, such as a fish's rewards.
/// </summary>
public class Item
{
	public enum ItemID
	{
		Gold,
		Gems,
		Potions,
	}
}
