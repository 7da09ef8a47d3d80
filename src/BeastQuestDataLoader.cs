using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Loads the game's data file, Resources/Config.txt: tab-separated lines of
/// "config key value" and "inapp key quantity price bestValue gems potions coins currency".
/// </summary>
public class BeastQuestDataLoader : MonoBehaviour
{
	public enum CurrencyType
	{
		CASH,
		GEMS
	}

	public class InappData
	{
		public int quantity;
		public float price;
		public bool bestValue;
		public int gems;
		public int potions;
		public int coins;
		public CurrencyType currencyType;
	}

	public static BeastQuestDataLoader Instance = null;

	private Dictionary<string, float> m_kConfig = new Dictionary<string, float>();
	private Dictionary<string, InappData> m_kInapps = new Dictionary<string, InappData>();

	void Awake()
	{
		Instance = this;

		TextAsset pData = Resources.Load<TextAsset>("Config");
		foreach (string strLine in pData.text.Split('\n'))
		{
			string[] astrFields = strLine.Trim().Split('\t');
			if (astrFields[0] == "config")
			{
				m_kConfig[astrFields[1]] = ParseFloat(astrFields[2]);
			}
			else if (astrFields[0] == "inapp")
			{
				InappData pInapp = new InappData();
				pInapp.quantity = int.Parse(astrFields[2]);
				pInapp.price = ParseFloat(astrFields[3]);
				pInapp.bestValue = astrFields[4] == "1";
				pInapp.gems = int.Parse(astrFields[5]);
				pInapp.potions = int.Parse(astrFields[6]);
				pInapp.coins = int.Parse(astrFields[7]);
				pInapp.currencyType = (CurrencyType)System.Enum.Parse(typeof(CurrencyType), astrFields[8]);
				m_kInapps[astrFields[1]] = pInapp;
			}
		}
	}

	static float ParseFloat(string strValue)
	{
		return float.Parse(strValue, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A key missing from the data file is an error in the data, so it throws.
	/// </summary>
	public float GetConfigValue(string strKey)
	{
		return m_kConfig[strKey];
	}

	/// <summary>
	/// The store catalogue entry of the key; a missing one throws, as for the config.
	/// </summary>
	public InappData GetInappData(string strKey)
	{
		return m_kInapps[strKey];
	}
}
