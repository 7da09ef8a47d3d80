using UnityEngine;

/// <summary>
/// Gameplay rules that span the world: the player's max health for its rank and the amulets that
/// act over time.
/// </summary>
public class GameplaysManager : MonoBehaviour
{
	public static GameplaysManager Instance = null;

	public int PlayerRank = 1;
	public int BaseHealth = 100;
	public int HealthPerRank = 10;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		AmuletOfRestoration.Update();
	}

	/// <summary>
	/// BaseHealth at rank 1, HealthPerRank more for each rank above, plus the Amulet of Life's value
	/// while it is enabled.
	/// </summary>
	public int MaxPlayerHealthBasedOnRank()
	{
		int iHealth = BaseHealth + HealthPerRank * (PlayerRank - 1);
		if (AmuletOfLife.EnabledAbility)
			iHealth += AmuletOfLife.value1;
		return iHealth;
	}
}
