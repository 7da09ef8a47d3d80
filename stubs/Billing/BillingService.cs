// Stands in for the app store's billing service (in-app purchases paid in cash). No store is
// reached: every purchase is answered unpaid, unless a test has called PayNextPurchase() first.
using System;
using System.Collections.Generic;

public static class BillingService
{
	// The product ids the game asked to buy, in order.
	public static readonly List<string> Requests = new List<string>();

	static bool s_bPayNext;

	// For tests only: the next purchase is answered paid.
	public static void PayNextPurchase()
	{
		s_bPayNext = true;
	}

	public static void Purchase(string strProductId, Action<bool> pOnResult)
	{
		Requests.Add(strProductId);
		bool bPaid = s_bPayNext;
		s_bPayNext = false;
		pOnResult(bPaid);
	}
}
