/*
 * Handles purchases for one store section; each instance holds its buttons and section type. A buy
 * tap goes to one of three places: a local gems-for-coins trade, the free-gems video, or the
 * in-app purchase flow. Rewards are credited from static price and reward arrays, which
 * UIStorePopup refills when it fills a section. For the helper section, the class also shows which
 * helpers are already owned and unlocks a helper once it is bought.
 */
using UnityEngine;

public class UIStoreSection : MonoBehaviour
{
	/// <summary>
	/// Defaults used until UIStorePopup overwrites these arrays. Indices match button positions in
	/// SectionButtons.
	/// </summary>
	public static int[] 	gemsQuantity = new int[4] { 20, 100, 300, 850 };
	public static float[] 	gemsCostsInMoney = new float[4] { 0.99f, 3.99f, 9.99f, 24.99f };
	
	public static int[] 	coinsQuantity = new int[4] { 120, 250, 550, 1250 };
	public static int[] 	coinsCostsInGems = new int[4] { 1, 2, 4, 8 };

	public static float[]	packsCostsInMoney = new float[2] { 1.29f, 2.49f };
	public static int[] 	packsGemsPrize = new int[2] { 15, 45 };
	public static int[] 	packsPotionsPrize = new int[2] { 3, 8 };
	public static int[] 	packsCoinsPrize = new int[2] { 750, 2000 };
	
	public static float[]		helperCosts = new float[4] { 2.99f, 2.99f, 2.99f, 2.99f };
	public static BeastQuestDataLoader.CurrencyType[]	helperCurrencyType = new BeastQuestDataLoader.CurrencyType[]{BeastQuestDataLoader.CurrencyType.CASH,BeastQuestDataLoader.CurrencyType.CASH, BeastQuestDataLoader.CurrencyType.CASH, BeastQuestDataLoader.CurrencyType.CASH};
	
	public UIStorePopup 		storePopup;
	public UIStoreButton[]		SectionButtons;
	
	public UIStorePopup.StoreTypes 	currentSectionType;
	
	void OnEnable()
	{
		SetupSectionButtons();
	}

	void Awake()
	{
		//SECTION SETUP
		SetupSectionButtons();
		
		//SIGNALS
		for( int i = 0; i < SectionButtons.Length; i++)
		{
			// The listener is bound by method name, so renaming Signal_SectionButtonRelease breaks
			// the hookup.
			SectionButtons[i].btBuy.onReleaseEvent.AddTarget( gameObject, "Signal_SectionButtonRelease" );
		}
	}
	
	/// <summary>
	/// Runs from both Awake and OnEnable, so owned-helper state refreshes whenever the section
	/// reappears. Only the helper section changes anything: an owned helper hides its buy button,
	/// shows the check and dims its background to half opacity.
	/// </summary>
	void SetupSectionButtons()
	{
		for( int i = 0; i < SectionButtons.Length; i++)
		{
			switch(currentSectionType)
			{
			case UIStorePopup.StoreTypes.Gems:
				break;
				
			case UIStorePopup.StoreTypes.Coins:
				break;

			case UIStorePopup.StoreTypes.Packs:
				break;

			case UIStorePopup.StoreTypes.Helper:
				
				SectionButtons[i].btBuy.gameObject.SetActive( !CheckHelperActiveById(i) );
				SectionButtons[i].activeCheck.SetActive( CheckHelperActiveById(i));
				
				//Enable or Disable button depending on the section already available or not
				SpriteRenderer bg = SectionButtons[i].transform.FindChild("BG").GetComponent<SpriteRenderer>();
				float alpha = CheckHelperActiveById(i) ? 0.5f : 1f;
				bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, alpha);
				
				break;
			}
		}

		//make sure that its visible
		transform.localScale = Vector3.one;
	}
	
	#region SLICE AND DICE
	
	void AddGemsById( int id )
	{
		GameAudioManager.Instance.PlaySound("Interface/cash_completed", true);
		GameData.AddGems( gemsQuantity[id], false );
	}
	
	void AddCoinsById(int id)
	{
		// Coins are a soft purchase paid in gems. With the defaults, id 2 needs 4 gems and gives
		// 550 coins; holding only 3 gems switches the popup to the gems tab instead.
		if(coinsCostsInGems[id] <= GameData.Gems)
		{
			GameAudioManager.Instance.PlaySound("Interface/cash_completed", true);
			GameData.AddGold( coinsQuantity[id], false, true );
			GameData.RemoveGems( coinsCostsInGems[id], true ); //remove gems from server if bought with gems
			if(BeastQuest_OmniataManager.Instance != null)
			{
				BeastQuest_OmniataManager.Instance.TrackSoftPurchase("buyCoins", id, "gems", coinsCostsInGems[id]);
			}
		}
		else
		{
			storePopup.SetStoreType( UIStorePopup.StoreTypes.Gems );
		}
	}
	
	void AddPackById( int id )
	{
		GameAudioManager.Instance.PlaySound("Interface/cash_completed", true);
		GameData.AddGems( packsGemsPrize[id], false );
		GameData.AddGold( packsCoinsPrize[id], false, true );
		GameData.AddPotions( packsPotionsPrize[id] );
	}
	
	void AddHelperById(int id)
	{
		Debug.Log("AddHelperById - " + id + " - " + helperCurrencyType.Length.ToString());
		
		// Gem-priced helpers are charged here, with the cost truncated to int, and a player short
		// of gems is sent to the gems tab instead. For CASH, nothing is deducted here. Every path
		// that continues marks the button as owned and unlocks the helper.
		switch(helperCurrencyType[id])
		{
			case BeastQuestDataLoader.CurrencyType.GEMS :
				int iGemCost = (int)helperCosts[id];
				if(iGemCost > GameData.Gems)
				{
					storePopup.SetStoreType( UIStorePopup.StoreTypes.Gems );
					return;
				}
				GameData.RemoveGems(iGemCost,true);
				
				if(BeastQuest_OmniataManager.Instance != null)
				{
					BeastQuest_OmniataManager.Instance.TrackSoftPurchase("buyHelper", id, "gems", iGemCost);
				}
					
						break;
			
			case BeastQuestDataLoader.CurrencyType.CASH : break;
		}

		
		GameAudioManager.Instance.PlaySound("Interface/cash_completed", true);
		
		SectionButtons[id].btBuy.gameObject.SetActive( false );
		SectionButtons[id].activeCheck.SetActive( true );

		//Enable or Disable button depending on the section already available or not
		SpriteRenderer bg = SectionButtons[id].transform.FindChild("BG").GetComponent<SpriteRenderer>();
		bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, 0.5f);
		
		UnlockCoinsHelper(id);
	}
	
	/// <summary>
	/// Maps helper ids 0 to 3 to their GameData activations; any other id does nothing.
	/// </summary>
	public static void UnlockCoinsHelper(int id)
	{
		switch( id )
		{
		case 0: //coins doubler
			GameData.ActivateCoinsDoubler();
			Debug.Log("COINS DOUBLER ACTIVE");
			break;
			
		case 1: //coins protector
			GameData.ActivateCoinsProtection();
			Debug.Log("COINS PROTECTION ACTIVE");
			break;
			
		case 2: //cartographer
			GameData.ActivateCartographer();
			Debug.Log("MASTER CARTOGRAPHER ACTIVE");
			break;
			
		case 3: //collector
			GameData.ActivateCollector();
			Debug.Log("MASTER COLLECTOR ACTIVE");
			break;
		}
	}
	
	/// <summary>
	/// Ids outside 0 to 3 fall through to the coins doubler check via the default label.
	/// </summary>
	private bool CheckHelperActiveById(int id)
	{
		switch (id)
		{
		case 0: //coins doubler
		default:
			return GameData.HasCoinsDoubler;

		case 1: //coins protector
			return GameData.HasCoinsProtection;

		case 2: //cartographer
			return GameData.HasCartographer;
			
		case 3: //collector
			return GameData.HasCollector;
		}
	}
	
	void ShowVideo()
	{
		BeastQuest_CoinsServiceManager.Instance.OnFreeCoinsSelected(BeastQuest_CoinsServiceManager.SourceType.GemsStore);
	}
	
	#endregion
	
	#region SIGNAL HANDLERS
	
	void Signal_SectionButtonRelease(UIButton button)
	{
		// Index of the tapped button's parent in SectionButtons, or -1 if it is not listed.
		int buttonIndex = System.Array.IndexOf(SectionButtons, button.transform.parent.GetComponent<UIStoreButton>() );
		
		// Slot 4 opens the free-gems video, whatever the section type.
		if(buttonIndex == 4)
		{
			ShowVideo();
		}
		else if (currentSectionType != UIStorePopup.StoreTypes.Coins)
		{
			// The lambda captures the section type and index, so the credit applied on success
			// matches the tapped button.
			BeastQuest_InAppManager.Instance.PurchaseProduct(
				currentSectionType, buttonIndex, delegate() 
				{ PurchaseSuccessCallback(currentSectionType, buttonIndex); });
		}
		else
		{
			AddCoinsById(buttonIndex);
		}
	}

	private void PurchaseSuccessCallback(UIStorePopup.StoreTypes sectionType, int buttonIndex)
	{
		// Dispatches on the instance's currentSectionType to the matching credit method.
		switch(currentSectionType)
		{
			case UIStorePopup.StoreTypes.Gems:
				AddGemsById(buttonIndex);
				break;
			case UIStorePopup.StoreTypes.Coins:
				AddCoinsById(buttonIndex);
				break;
			case UIStorePopup.StoreTypes.Packs:
				AddPackById(buttonIndex);
				break;
			case UIStorePopup.StoreTypes.Helper:
				AddHelperById(buttonIndex);
				break;
		}
	}
	#endregion
}
