/*
 * Stores the player's currencies and unlock flags as PlayerPrefs integers, read with a default of
 * 0 on every access. Every change to a count goes through Add, which reads, adds and saves at
 * once. Amulet bonuses are always added to experience, and to gold only when requested.
 * CheckCanWinBigMold keeps a daily counter keyed by the local date, with its cap read from the
 * BeastQuestDataLoader config.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's purse, experience and helpers, saved in PlayerPrefs.
/// </summary>
public static class GameData
{
	public static int Gold { get { return PlayerPrefs.GetInt("Gold", 0); } }
	public static int Gems { get { return PlayerPrefs.GetInt("Gems", 0); } }
	public static int Exp { get { return PlayerPrefs.GetInt("Exp", 0); } }
	public static int Potions { get { return PlayerPrefs.GetInt("Potions", 0); } }

	/// <summary>
	/// A flag counts as set only when the stored value is exactly 1.
	/// </summary>
	public static bool HasCoinsDoubler { get { return PlayerPrefs.GetInt("CoinsDoubler", 0) == 1; } }
	public static bool HasCoinsProtection { get { return PlayerPrefs.GetInt("CoinsProtection", 0) == 1; } }
	public static bool HasCartographer { get { return PlayerPrefs.GetInt("Cartographer", 0) == 1; } }
	public static bool HasCollector { get { return PlayerPrefs.GetInt("Collector", 0) == 1; } }

	public static void AddGold(int iAmount, bool giveEurozionEffects = false, bool useBonusMultiplier = false)
	{
		if (useBonusMultiplier)
			iAmount += AmuletOfGold.CalculateIncrease(iAmount) + AmuletOfTheExplorer.CalculateGoldIncrease(iAmount);
		Add("Gold", iAmount);
	}

	public static void AddExp(int iAmount)
	{
		Add("Exp", iAmount + AmuletOfWisdom.CalculateIncrease(iAmount) + AmuletOfTheExplorer.CalculateXpIncrease(iAmount));
	}

	public static void AddGems(int iAmount, bool bSync = false)
	{
		Add("Gems", iAmount);
	}

	public static void RemoveGems(int iAmount, bool bSync)
	{
		Add("Gems", -iAmount);
	}

	public static void AddPotions(int iAmount)
	{
		Add("Potions", iAmount);
	}

	/// <summary>
	/// With the coins doubler the config's Coins_Doubler_Perc of the amount is added, rounded up.
	/// </summary>
	public static int ApplyCoinsMultiplier(int iAmount)
	{
		if (!HasCoinsDoubler)
			return iAmount;
		// The config value multiplies the amount directly: 50 coins with a value of 0.25 gives 50
		// + ceil(12.5) = 63.
		return iAmount + Mathf.CeilToInt(iAmount * BeastQuestDataLoader.Instance.GetConfigValue("Coins_Doubler_Perc"));
	}

	/// <summary>
	/// Called when a gem is about to drop in the world: true, and counted, while today's finds are
	/// under the config's Max_World_Gems_Per_Day.
	/// </summary>
	public static bool CheckCanWinBigMold()
	{
		string strToday = DateTime.Now.ToString("yyyyMMdd");
		// The first call on a new local day resets the count to 0.
		if (PlayerPrefs.GetString("WorldGemsDay", "") != strToday)
		{
			PlayerPrefs.SetString("WorldGemsDay", strToday);
			PlayerPrefs.SetInt("WorldGemsToday", 0);
		}

		int iFound = PlayerPrefs.GetInt("WorldGemsToday", 0);
		// The cap is truncated to an int. With a cap of 3, the first three calls of a day return
		// true and are counted; later calls return false and count nothing.
		if (iFound >= (int)BeastQuestDataLoader.Instance.GetConfigValue("Max_World_Gems_Per_Day"))
			return false;

		// Written without PlayerPrefs.Save, as are the Activate setters below.
		PlayerPrefs.SetInt("WorldGemsToday", iFound + 1);
		return true;
	}

	public static void ActivateCoinsDoubler() { PlayerPrefs.SetInt("CoinsDoubler", 1); }
	public static void ActivateCoinsProtection() { PlayerPrefs.SetInt("CoinsProtection", 1); }
	public static void ActivateCartographer() { PlayerPrefs.SetInt("Cartographer", 1); }
	public static void ActivateCollector() { PlayerPrefs.SetInt("Collector", 1); }

	static void Add(string strKey, int iAmount)
	{
		// The sum uses unchecked int arithmetic, so a total past int.MaxValue wraps to a negative
		// number.
		PlayerPrefs.SetInt(strKey, PlayerPrefs.GetInt(strKey, 0) + iAmount);
		PlayerPrefs.Save();
	}
}
