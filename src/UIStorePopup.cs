/*
 * Drives the store popup. It plays open and close animations on the UI time source and fills one
 * of four tabs (gems, coins, helpers, packs) from in-app product data. It also writes the prices,
 * quantities and rewards it reads into the static arrays of UIStoreSection, which that class later
 * uses to credit a purchase. Open sets the opening state and calls RefreshPopup, which hides every
 * section and fills only the one matching currentStoreType. Update then advances whichever clip
 * IsOpening or IsClosing selects. When closing finishes, Update re-enables camera input and pops
 * the popup from UIManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIStorePopup : MonoBehaviour
{
	public UITextField		tfPopupTitle;
	public GameObject		CoinsSection;
	public GameObject		GemsSection;
	public GameObject		PacksSection;
	public GameObject		BoostsSection;
	public UIButton[]		ToggleButtons;
	public UIToggleButton	SectionsToggle;
	public GameObject		BlackBg;
	
	public Sprite			free_en;
	public Sprite			free_it;
	public Sprite			free_es;
	public Sprite			free_fr;
	public Sprite			free_de;
	
	public SpriteRenderer	FreeButtonSprite;
	
	public enum StoreTypes
	{
		Gems,
		Coins,
		Helper,
		Packs
	}
	
	/// <summary>
	/// Selected tab. RefreshPopup fills only this section, and SetStoreType and
	/// Signal_ChangeSection change it.
	/// </summary>
	protected StoreTypes	currentStoreType = StoreTypes.Gems;

	//OPEN/CLOSE POPUP ANIM VARS
	private Animation	m_pAnim;
	private float		m_fAnimTimer;
	/// <summary>
	/// The "AnimatedObj" child. Awake scales it to zero so the popup stays invisible until the open
	/// clip plays.
	/// </summary>
	private GameObject	m_pMenu;
	/// <summary>
	/// UI-time timestamp of when the current open or close began. Update subtracts it from the
	/// current UI time to get the clip position.
	/// </summary>
	protected float		animForcedTime = 0f;
	[HideInInspector]
	public bool			IsClosing = false;
	public bool			IsOpening = false;
	
	/// <summary>
	/// Runs when the popup is shown: it sets the localised title before Open fills the current
	/// section.
	/// </summary>
	void OnShow( UIPopup popup )
	{
		tfPopupTitle.text = LocalizationsManager.GetLocaleString( "store_popup_title" );
		
		Open();
	}
	
	void OnEnable()
	{
		// The dark backdrop is shown only when the active page is WorldMapPage.
		BlackBg.SetActive( Manager<UIManager>.Get().ActivePageName.Equals("WorldMapPage") );
		// Hides the HUD buttons while the popup is up; OnDisable restores them under the same
		// condition.
		if(WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility( false );
		}
	}

	void OnDisable()
	{
		if(WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility( true );
		}
	}
	
	void FillGemsSection()
	{
		GemsSection.SetActive( true );
		
		// Maps language codes to sprite slots. A null or unlisted language leaves the free-button
		// sprite as it was.
		Dictionary<string, int> languages = new Dictionary<string, int>()
		{
			{ "en", 0 },
			{ "it", 1 },
			{ "es", 2 },
			{ "fr", 3 },
			{ "de", 4 }
		};
		
		string language = LocalizationsManager.Instance.GetCurrentLanguage();
		int iLanguage;
		
		if(language != null && languages.TryGetValue(language, out iLanguage))
		{
			switch(iLanguage)
			{
			case 0:
				FreeButtonSprite.sprite = free_en;
				break;
			
			case 1:
				FreeButtonSprite.sprite = free_it;
				break;
			
			case 2:
				FreeButtonSprite.sprite = free_es;
				break;
				
			case 3:
				FreeButtonSprite.sprite = free_fr;
				break;
			
			case 4:
				FreeButtonSprite.sprite = free_de;
				break;
			}
		}

		UIStoreButton			storeButton;
		BeastQuestDataLoader.InappData  bundleStore;
		// Replaces the static arrays with six slots, one per gem button, so their sizes follow
		// this loop rather than the four-entry defaults in UIStoreSection.
		UIStoreSection.gemsQuantity = new int[6];
		UIStoreSection.gemsCostsInMoney = new float[6];
		
		for( int i = 0; i < 6; i++ )
		{
			// Loop index i maps to child "SectionButton(i+1)" and product key "purchase_gems_i".
			// For example, i = 0 reads SectionButton1 and purchase_gems_0.
			storeButton = GemsSection.transform.FindChild("SectionButton"+(i+1)).gameObject.GetComponent<UIStoreButton>();
			
			bundleStore = BeastQuest_InAppManager.GetInappDataForShopProductKey(
				"purchase_gems_" + i);

			storeButton.tfPrice.text = BeastQuest_InAppManager.Instance.GetPriceForPurchaseButton(UIStorePopup.StoreTypes.Gems, i);
			storeButton.tfQuantity.text = bundleStore.quantity.ToString();
			storeButton.tfTitle.text = LocalizationsManager.GetLocaleString("purchase_gems_"+i+"_title");
			
			// Cached so UIStoreSection can credit gemsQuantity[i] when the purchase callback
			// fires.
			UIStoreSection.gemsCostsInMoney[i] = bundleStore.price;
			UIStoreSection.gemsQuantity[i] = bundleStore.quantity;
			
			if( i == 4 ) //Free gems with video
			{
				// For the video slot, the quantity label shows the reward from the coins service
				// instead of the product quantity.
				storeButton.tfQuantity.text = "+"+BeastQuest_CoinsServiceManager.Instance.NumGemsReward;
				
				float alpha = 1.0f;
				
				if( BeastQuest_CoinsServiceManager.Instance.IsFreeGemsVideoAvailable() )
				{
					storeButton.btBuy.State = UIButton.StateType.Active;
				}
				else
				{
					storeButton.btBuy.State = UIButton.StateType.Disabled;
					// When no video is available, the button is disabled and its background and
					// icon fade to 35% opacity. The 0.9 checks below then hide the gem count and
					// glow and stop the particle effect.
					alpha = 0.35f;
				}
				
				storeButton.transform.FindChild( "BG" ).GetComponent<SpriteRenderer>().color = new Color( 1f, 1f, 1f, alpha );
				storeButton.transform.FindChild( "Icons/VideoIcon" ).GetComponent<SpriteRenderer>().color = new Color( 1f, 1f, 1f, alpha );
				storeButton.transform.FindChild( "Icons/tfGems" ).gameObject.SetActive( alpha > 0.9f );
				storeButton.transform.FindChild( "Icons/Glow" ).gameObject.SetActive( alpha > 0.9f );
				
				if( alpha > 0.9f )
				{
					storeButton.transform.FindChild( "Icons/Fx_Gem_Brightness_shop" ).GetComponent<ParticleSystem>().Play( true );
				}
				else
				{
					storeButton.transform.FindChild( "Icons/Fx_Gem_Brightness_shop" ).GetComponent<ParticleSystem>().Stop( true );
				}
			}
			
			//"Best value" tag
			if( storeButton.bestValueBadge != null )
			{
				storeButton.bestValueBadge.transform.FindChild( "tfBest" ).gameObject.GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("purchase_best_value");
				// Badge visibility comes from the product data's bestValue flag.
				storeButton.bestValueBadge.SetActive( bundleStore.bestValue );
			}
		}
	}
	
	void FillCoinsSection()
	{
		CoinsSection.SetActive( true );
		
		UIStoreButton 	storeButton;
		
		// Four coin slots whose prices are gem counts. The label is therefore "x" plus the price,
		// and the float price is truncated to int for coinsCostsInGems.
		UIStoreSection.coinsQuantity = new int[4];
		UIStoreSection.coinsCostsInGems = new int[4];
		
		BeastQuestDataLoader.InappData  bundleStore;
		
		for( int i = 0; i < 4; i++ )
		{
			storeButton = CoinsSection.transform.FindChild("SectionButton"+(i+1)).gameObject.GetComponent<UIStoreButton>();

			bundleStore = BeastQuest_InAppManager.GetInappDataForShopProductKey(
				"purchase_coins_" + i);

			storeButton.tfPrice.text = "x"+ bundleStore.price;
			storeButton.tfQuantity.text = bundleStore.quantity.ToString();
			storeButton.tfTitle.text = LocalizationsManager.GetLocaleString("purchase_coins_"+i+"_title");
			
			UIStoreSection.coinsCostsInGems[i] = (int)bundleStore.price;
			UIStoreSection.coinsQuantity[i] = bundleStore.quantity;
			
			//"Best value" tag
			if( storeButton.bestValueBadge != null )
			{
				storeButton.bestValueBadge.transform.FindChild( "tfBest" ).gameObject.GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("purchase_best_value");
				storeButton.bestValueBadge.SetActive( bundleStore.bestValue );
			}
		}
	}

	/// <summary>
	/// Runs as a coroutine started on UIRoot. The first yield defers filling until the end of the
	/// frame in which the section was activated.
	/// </summary>
	IEnumerator FillHelperSection()
	{
		BoostsSection.SetActive( true );
		yield return new WaitForEndOfFrame();
		// Sized for the four helpers.
		UIStoreSection.helperCosts = new float[4];
		UIStoreSection.helperCurrencyType = new BeastQuestDataLoader.CurrencyType[4];
		
		for( int i = 0; i < 4; i++ )
		{
			// Uses FindChildRecursive, so the buttons may sit deeper than direct children of the
			// section.
			UIStoreButton storeButton = GameUtils.FindChildRecursive( BoostsSection.transform, "SectionButton"+(i+1) ).gameObject.GetComponent<UIStoreButton>();

			BeastQuestDataLoader.InappData inappData = BeastQuest_InAppManager.GetInappDataForShopProductKey(
				"purchase_helper_" + i);
			
			// Cash-priced helpers show the formatted store price centred, with the gem icon
			// hidden. Gem-priced helpers show "x" plus the gem count, left-aligned at x = 0.25,
			// with the icon shown.
			if (inappData.currencyType == BeastQuestDataLoader.CurrencyType.CASH) //cash price
			{
				//Make price alignment to middle
				storeButton.tfPrice.alignment = TextAnchor.UpperCenter;
				storeButton.tfPrice.transform.localPosition = new Vector3(0, storeButton.tfPrice.transform.localPosition.y, storeButton.tfPrice.transform.localPosition.z); 

				storeButton.tfPrice.text = BeastQuest_InAppManager.Instance.GetPriceForPurchaseButton(UIStorePopup.StoreTypes.Helper, i);

				//We don't need the gem icon for cash because the "gem" is in the text, so we hide the icon
				storeButton.btBuy.transform.FindChild("Icon").gameObject.SetActive(false);
				
			}
			else //gem price
			{
				storeButton.tfPrice.alignment = TextAnchor.UpperLeft;
				storeButton.tfPrice.transform.localPosition = new Vector3(0.25f, storeButton.tfPrice.transform.localPosition.y, storeButton.tfPrice.transform.localPosition.z);
				storeButton.tfPrice.text = "x" + inappData.price;
				storeButton.btBuy.transform.FindChild("Icon").gameObject.SetActive(true);
			}
			
			storeButton.tfTitle.text = LocalizationsManager.GetLocaleString("purchase_helper_"+i+"_title");
			storeButton.tfDescription.text = LocalizationsManager.GetLocaleString("purchase_helper_"+i+"_descr");
			
			if(storeButton.tfIconText != null)
			{
				// Config gives these percentages as fractions, and they are truncated to whole
				// percent. For example, 0.5 gives "+50%", while exactly 1 gives 100 and leaves the
				// label empty.
				int configValue = 0;
				if( i == 0 )//doubler
				{
					configValue = (int)(BeastQuestDataLoader.Instance.GetConfigValue("Coins_Doubler_Perc") * 100);
					storeButton.tfIconText.text = configValue == 100 ? string.Empty : "+" + configValue + "%"; 
				}
				else if( i == 3 )//collector
				{
					configValue = (int)(BeastQuestDataLoader.Instance.GetConfigValue("Master_Collector_Perc_Shown") * 100);
					storeButton.tfIconText.text = configValue == 100 ? string.Empty : "+" + configValue + "%"; 
				}
			}
			
			// Cost and currency are cached per slot so AddHelperById can decide whether to deduct
			// gems.
			UIStoreSection.helperCosts[i] = inappData.price;
			UIStoreSection.helperCurrencyType[i] = inappData.currencyType;
		}
		
		//Update positions to make them more nice and separated
		for( int i = 0; i < 4; i++ )
		{
			UIStoreButton storeButton = GameUtils.FindChildRecursive( BoostsSection.transform, "SectionButton"+(i+1) ).gameObject.GetComponent<UIStoreButton>();
			// Every helper button is scaled to 85% and placed on one row at a fixed y. Ordered by
			// x, the slots appear left to right as 0, 1, 3, 2.
			storeButton.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
			
			float xPos = 0;
			float yPos = 0.6428051f;

			switch(i){
				case 0: xPos = -1.799854f;
					break;
				case 1: xPos = 0.3898057f;
					break;
				case 2: xPos = 4.757605f;
					break;
				case 3: xPos = 2.590993f;
					break;
			}
			
			storeButton.transform.localPosition = new Vector3(xPos, yPos, 1);
		}
	}
	
	/// <summary>
	/// Fills the two pack buttons with identical steps for purchase_pack_0 and purchase_pack_1.
	/// Each pack's price and its gem, potion and coin rewards are shown and cached for AddPackById.
	/// </summary>
	void FillPacksSection()
	{
		PacksSection.SetActive( true );
		UIStoreButton 	storeButton;
		
		UIStoreSection.packsCostsInMoney = new float[2];
		
		UIStoreSection.packsGemsPrize = new int[2];
		UIStoreSection.packsPotionsPrize = new int[2];
		UIStoreSection.packsCoinsPrize = new int[2];
		
		storeButton = PacksSection.transform.FindChild("SectionButton1").gameObject.GetComponent<UIStoreButton>();

		BeastQuestDataLoader.InappData  bundleStore = BeastQuest_InAppManager.GetInappDataForShopProductKey(
			"purchase_pack_0");

		storeButton.tfPrice.text = BeastQuest_InAppManager.Instance.GetPriceForPurchaseButton(UIStorePopup.StoreTypes.Packs, 0);
		storeButton.tfTitle.text = LocalizationsManager.GetLocaleString("purchase_pack_0_title");
		storeButton.tfDescription.text = LocalizationsManager.GetLocaleString("purchase_pack_0_descr");
		storeButton.transform.FindChild( "Icons/tfGems" ).gameObject.GetComponent<UIBitmapTextField>().text = "+" + bundleStore.gems;
		storeButton.transform.FindChild( "Icons/tfPotions" ).gameObject.GetComponent<UIBitmapTextField>().text = "+" + bundleStore.potions;
		storeButton.transform.FindChild( "Icons/tfCoins" ).gameObject.GetComponent<UIBitmapTextField>().text = "+" + bundleStore.coins;
		
		UIStoreSection.packsCostsInMoney[0] = bundleStore.price;
		UIStoreSection.packsGemsPrize[0] = bundleStore.gems;
		UIStoreSection.packsPotionsPrize[0] = bundleStore.potions;
		UIStoreSection.packsCoinsPrize[0] = bundleStore.coins;
	
		
		storeButton = PacksSection.transform.FindChild("SectionButton2").gameObject.GetComponent<UIStoreButton>();

		bundleStore = BeastQuest_InAppManager.GetInappDataForShopProductKey(
			"purchase_pack_1");

		storeButton.tfPrice.text = BeastQuest_InAppManager.Instance.GetPriceForPurchaseButton(UIStorePopup.StoreTypes.Packs, 1);
		storeButton.tfTitle.text = LocalizationsManager.GetLocaleString("purchase_pack_1_title");
		storeButton.tfDescription.text = LocalizationsManager.GetLocaleString("purchase_pack_1_descr");
		storeButton.transform.FindChild( "Icons/tfGems" ).gameObject.GetComponent<UIBitmapTextField>().text = "+" + bundleStore.gems;
		storeButton.transform.FindChild( "Icons/tfPotions" ).gameObject.GetComponent<UIBitmapTextField>().text = "+" + bundleStore.potions;
		storeButton.transform.FindChild( "Icons/tfCoins" ).gameObject.GetComponent<UIBitmapTextField>().text = "+" + bundleStore.coins;
		
		UIStoreSection.packsCostsInMoney[1] = bundleStore.price;
		UIStoreSection.packsGemsPrize[1] = bundleStore.gems;
		UIStoreSection.packsPotionsPrize[1] = bundleStore.potions;
		UIStoreSection.packsCoinsPrize[1] = bundleStore.coins;
	}

	/// <summary>
	/// Deactivating all four sections first ensures only the selected one stays visible. The helper
	/// tab fills through a coroutine, so its contents update at the end of the frame rather than
	/// before this method returns.
	/// </summary>
	public void RefreshPopup()
	{
		GemsSection.SetActive( false );
		CoinsSection.SetActive( false );
		BoostsSection.SetActive( false );
		PacksSection.SetActive( false );
		
		switch(currentStoreType)
		{
		case StoreTypes.Gems:
			FillGemsSection();
			break;
		
		case StoreTypes.Coins:
			FillCoinsSection();
			break;
		
		case StoreTypes.Helper:
			UIRoot.Instance.StartCoroutine(FillHelperSection());
			break;
		
		case StoreTypes.Packs:
			FillPacksSection();
			break;
		}
	}

	/// <summary>
	/// Records the type and highlights the matching tab, but does not call RefreshPopup itself.
	/// ToggleButtons must hold four entries, ordered Gems, Coins, Helper, Packs.
	/// </summary>
	public void SetStoreType( StoreTypes t )
	{
		currentStoreType = t;
		
		switch(currentStoreType)
		{
		case StoreTypes.Gems:
			SectionsToggle.SetActiveButton( ToggleButtons[0] );			
			break;

		case StoreTypes.Coins:
			SectionsToggle.SetActiveButton( ToggleButtons[1] );
			break;

		case StoreTypes.Helper:
			SectionsToggle.SetActiveButton( ToggleButtons[2] );
			break;

		case StoreTypes.Packs:
			SectionsToggle.SetActiveButton( ToggleButtons[3] );
			break;
		}
	}

	/// <summary>
	/// Patch to avoid buggy scroller shown in the first time.
	/// </summary>
	public void FixScroller()
	{
		UIRoot.Instance.StartCoroutine(Fix());
	}
	
	/// <summary>
	/// After a 0.2 second wait, switches to the helper tab and refills it.
	/// </summary>
	private IEnumerator Fix()
	{
		yield return new WaitForSeconds(0.2f);
		
		SetStoreType( StoreTypes.Helper );
		
		RefreshPopup();
	}
	
	#region SIGNAL HANDLERS

	/// <summary>
	/// Starts the close clip and re-enables camera input immediately. Update pops the popup later,
	/// when the clip ends.
	/// </summary>
	void Signal_OnBtCloseRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		Close();
		WorldGame.Instance.Cam.InputEnabled = true;	
	}
	
	void Signal_ChangeSection(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		
		// Tabs are identified by button name. Any name other than Tab2 to Tab4 falls through to
		// Gems.
		switch(button.name)
		{
		default:
		case "Tab1":
			currentStoreType = StoreTypes.Gems;
			break;
		
		case "Tab2":
			currentStoreType = StoreTypes.Coins;
			break;
		
		case "Tab3":
			currentStoreType = StoreTypes.Helper;
			break;
		
		case "Tab4":
			currentStoreType = StoreTypes.Packs;
			break;
		}
		
		RefreshPopup();
	}
	
	#endregion
	
	//OPEN/CLOSE POPUP FUNCTIONS
	
	void Awake()
	{
		// Caches the animated child and its Animation, and hides the child at scale zero until
		// Open plays the open clip.
		m_pMenu = transform.FindChild("AnimatedObj").gameObject;
		
		m_pMenu.transform.localScale = Vector3.zero;
		m_pAnim = m_pMenu.GetComponent<Animation>();
	}

	/// <summary>
	/// Disables camera input, marks the popup as opening and stamps the start time for Update. It
	/// then rewinds and plays the open clip and fills the current section.
	/// </summary>
	public void Open()
	{
		WorldGame.Instance.Cam.InputEnabled = false;
		IsOpening = true;
		IsClosing = false;

		animForcedTime = Manager<UIManager>.Get().UITimeSource.TotalTime;
		
		// Covers a call made before Awake has cached the menu and its Animation.
		if(m_pMenu == null)
		{
			m_pMenu = transform.FindChild("AnimatedObj").gameObject;
			
			m_pMenu.transform.localScale = Vector3.zero;
			m_pAnim = m_pMenu.GetComponent<Animation>();
		}
		
		// Rewinding to time 0 restarts the clip even if it has played before.
		m_pAnim["QuestMenuOpen@"].time = 0f;
		
		m_pAnim.Play("QuestMenuOpen@");
		
		RefreshPopup();
	}
	
	/// <summary>
	/// Only starts the clip; Update pops the popup and restores input once the clip's length has
	/// elapsed.
	/// </summary>
	public void Close()
	{
		IsOpening = false;
		IsClosing = true;
		animForcedTime = Manager<UIManager>.Get().UITimeSource.TotalTime;
		
		m_pAnim["QuestMenuClose@"].time = 0f;
		
		m_pAnim.Play("QuestMenuClose@");
	}
	
	/// <summary>
	/// Waits one clip length if less than that has passed since m_fAnimTimer. It then hides the
	/// menu, restores input, pops the popup and clears IsClosing.
	/// </summary>
	IEnumerator CloseDelayed()
	{
		if(TimeManager.time - m_fAnimTimer < m_pAnim.clip.length)
		{
			yield return new WaitForSeconds(m_pAnim.clip.length);
		}

		if(m_pMenu != null)
		{
			m_pMenu.transform.localScale = Vector3.zero;		
		}
		
		WorldGame.Instance.Cam.InputEnabled = true;
		
		Manager<UIManager>.Get().PopPopup();
		
		IsClosing = false;
	}
	
	void Update()
	{
		if(IsOpening)
		{
			// The clip position is set from elapsed UI time on each frame, so the animation
			// follows the UI time source rather than its own playback clock. For example, 0.3 s
			// after Open the clip sits at 0.3 s.
			m_pAnim["QuestMenuOpen@"].time = UIManager.Instance.UITimeSource.TotalTime - animForcedTime;
			
			if(m_pAnim["QuestMenuOpen@"].time >= m_pAnim["QuestMenuOpen@"].length)
			{
				IsOpening = false;
			}
		}
		
		if(IsClosing)
		{
			// When the close clip reaches its length, IsClosing is cleared first, so input is
			// restored and the popup popped only once.
			m_pAnim["QuestMenuClose@"].time = UIManager.Instance.UITimeSource.TotalTime - animForcedTime;
			
			if(m_pAnim["QuestMenuClose@"].time >= m_pAnim["QuestMenuClose@"].length)
			{
				IsClosing = false;
				WorldGame.Instance.Cam.InputEnabled = true;
				
				Manager<UIManager>.Get().PopPopup();
			}
		}
	}
	
	/// <summary>
	/// Back closes only when the close button exists, is active in the hierarchy and is in the
	/// Active state, so it mirrors what a tap could do.
	/// </summary>
	void OnBackButtonAction()
	{
		UIButton btn = transform.FindChild("AnimatedObj/btClose").GetComponent<UIButton>();
		
		if(btn != null && btn.gameObject.activeInHierarchy && btn.State == UIButton.StateType.Active)
			Signal_OnBtCloseRelease(btn);
	}
}
