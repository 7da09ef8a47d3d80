using UnityEngine;

/// <summary>
/// The game's analytics events, sent to the analytics service.
/// </summary>
public class BeastQuest_OmniataManager : MonoBehaviour
{
	public static BeastQuest_OmniataManager Instance = null;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// A purchase paid in the game's own currency (gems).
	/// </summary>
	public void TrackSoftPurchase(string strItem, int iId, string strCurrency, int iAmount)
	{
		AnalyticsService.TrackEvent("soft_purchase", "item=" + strItem + ",id=" + iId + ",currency=" + strCurrency + ",amount=" + iAmount);
	}
}
