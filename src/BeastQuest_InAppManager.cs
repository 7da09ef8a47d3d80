using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The store's purchases, by section and button index: products priced in gems succeed at once
/// (the store section takes the gems), cash ones go to the billing service and succeed when paid.
/// </summary>
public class BeastQuest_InAppManager : MonoBehaviour
{
	public static BeastQuest_InAppManager Instance = null;

	void Awake()
	{
		Instance = this;
	}

	public static BeastQuestDataLoader.InappData GetInappDataForShopProductKey(string strKey)
	{
		return BeastQuestDataLoader.Instance.GetInappData(strKey);
	}

	/// <summary>
	/// The catalogue key of a button: "purchase_gems_0", "purchase_helper_2", "purchase_pack_1", ...
	/// </summary>
	static string GetProductKey(UIStorePopup.StoreTypes eType, int iIndex)
	{
		string strType = eType == UIStorePopup.StoreTypes.Packs ? "pack" : eType.ToString().ToLower();
		return "purchase_" + strType + "_" + iIndex;
	}

	public string GetPriceForPurchaseButton(UIStorePopup.StoreTypes eType, int iIndex)
	{
		return "$" + GetInappDataForShopProductKey(GetProductKey(eType, iIndex)).price.ToString("0.00", CultureInfo.InvariantCulture);
	}

	public void PurchaseProduct(UIStorePopup.StoreTypes eType, int iIndex, Action pOnSuccess)
	{
		string strKey = GetProductKey(eType, iIndex);
		if (GetInappDataForShopProductKey(strKey).currencyType == BeastQuestDataLoader.CurrencyType.GEMS)
		{
			pOnSuccess();
			return;
		}
		BillingService.Purchase(strKey, delegate(bool bPaid)
		{
			if (bPaid)
				pOnSuccess();
		});
	}
}
