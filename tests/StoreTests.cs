/*
 * Builds the store popup by hand inside a world scene. It is made of four sections of offer
 * buttons with the child objects the store scripts read, and tab buttons wired both to change the
 * section and to mark themselves active. The tests then tap buttons at their positions and check
 * the catalogue texts, the purse, the billing and analytics records, and the open and close
 * animations. Build must run before any tap, because it fills the section and tab arrays and
 * pushes the popup; Open adds the 0.5 s the open clip lasts. The helpers' currency types are a
 * static shared by all tests, so they are kept once in the static constructor.
 */
using UnityEngine;
using Xunit;

public class StoreTests
{
	WorldScene m_pScene;
	UIStorePopup m_pPopup;
	GameObject m_pMenu;
	UIButton m_pClose;
	UIButton[] m_apTabs = new UIButton[4];
	GameObject[] m_apSecs = new GameObject[4];

	// The helpers' fallback currencies, kept before any test refills them from the catalogue.
	static readonly BeastQuestDataLoader.CurrencyType[] s_aeHelperFallback;
	/// <summary>
	/// Runs once, before the first instance, so it sees the value before any Build.
	/// </summary>
	static StoreTests() { s_aeHelperFallback = UIStoreSection.helperCurrencyType; }

	// A section (by tab: gems, coins, helpers, packs), its offers in a row with the children the scripts use.
	GameObject Section(int iTab, int iCount)
	{
		// Storing the section lets Offer find its buttons later by tab.
		GameObject pSection = m_apSecs[iTab] = WorldScene.Child(m_pMenu, "Section" + iTab);
		// Sections start hidden, and the popup shows one of them: section 0 after the push.
		pSection.SetActive(false);
		UIStoreSection pScript = pSection.AddComponent<UIStoreSection>();
		pScript.storePopup = m_pPopup;
		// The tab index is cast to StoreTypes, so the enum order has to follow the tab order.
		pScript.currentSectionType = (UIStorePopup.StoreTypes)iTab;
		pScript.SectionButtons = new UIStoreButton[iCount];
		for (int i = 0; i < iCount; i++)
		{
			// Offers are spaced 1.1 apart starting at -2.75, so a tap at one buy button hits no
			// other offer.
			GameObject pOffer = WorldScene.Child(pSection, "SectionButton" + (i + 1), i * 1.1f - 2.75f);
			UIStoreButton pButton = pScript.SectionButtons[i] = pOffer.AddComponent<UIStoreButton>();
			foreach (string strText in new[] { "tfPrice", "tfQuantity", "tfTitle", "tfDescription", "tfIconText" })
				typeof(UIStoreButton).GetField(strText).SetValue(pButton, WorldScene.Child(pOffer, strText).AddComponent<UITextField>());
			WorldScene.Child((pButton.btBuy = WorldScene.Button(pOffer, "btBuy")).gameObject, "Icon");
			WorldScene.Child(pButton.bestValueBadge = WorldScene.Child(pOffer, "BestValue"), "tfBest").AddComponent<UITextField>();
			pButton.activeCheck = WorldScene.Child(pOffer, "Check");
			GameObject pIcons = WorldScene.Child(pOffer, "Icons");
			WorldScene.Child(pOffer, "BG").AddComponent<SpriteRenderer>();
			WorldScene.Child(pIcons, "VideoIcon").AddComponent<SpriteRenderer>();
			WorldScene.Child(pIcons, "Glow");
			WorldScene.Child(pIcons, "Fx_Gem_Brightness_shop").AddComponent<ParticleSystem>();
			foreach (string strIcon in new[] { "tfGems", "tfPotions", "tfCoins" })
				WorldScene.Child(pIcons, strIcon).AddComponent<UIBitmapTextField>();
		}
		return pSection;
	}

	// The world scene with the store's managers and the popup, wired as the scene wires them, pushed.
	void Build()
	{
		m_pScene = WorldScene.Build();
		BillingService.Requests.Clear();
		AnalyticsService.Events.Clear();

		// The root starts inactive, and pushing it at the end of Build is what opens it.
		GameObject pRoot = WorldScene.Child(m_pScene.UI, "StorePopup", 0.0f, 2.0f);
		pRoot.SetActive(false);
		UIStorePopup pPopup = m_pPopup = pRoot.AddComponent<UIStorePopup>();
		m_pMenu = WorldScene.Child(pRoot, "AnimatedObj");
		Animation pAnim = m_pMenu.AddComponent<Animation>();
		// Both clips are 0.5 s long, which is why Open runs 0.5 s and the close checks run 0.6 s.
		pAnim.AddClip(new AnimationClip { length = 0.5f }, "QuestMenuOpen@");
		pAnim.AddClip(new AnimationClip { length = 0.5f }, "QuestMenuClose@");
		m_pClose = WorldScene.Button(m_pMenu, "btClose", 3.0f, 2.5f);
		// The close button's release reaches the popup root through this signal name.
		m_pClose.onReleaseEvent.AddTarget(pRoot, "Signal_OnBtCloseRelease");
		pPopup.tfPopupTitle = WorldScene.Child(m_pMenu, "tfTitle").AddComponent<UITextField>();
		pPopup.BlackBg = WorldScene.Child(pRoot, "BlackBg");
		pPopup.GemsSection = Section(0, 6);
		pPopup.CoinsSection = Section(1, 4);
		pPopup.BoostsSection = Section(2, 4);
		pPopup.PacksSection = Section(3, 2);
		pPopup.FreeButtonSprite = WorldScene.Child(pPopup.GemsSection, "Free").AddComponent<SpriteRenderer>();
		pPopup.free_en = new Sprite();
		GameObject pTabs = WorldScene.Child(m_pMenu, "Tabs");
		pPopup.SectionsToggle = pTabs.AddComponent<UIToggleButton>();
		pPopup.ToggleButtons = m_apTabs;
		// The tabs sit 1.1 apart from x = -2.0 at y = 1.5; each release both switches the section
		// and marks the tab active in the toggle.
		for (int i = 0; i < 4; i++)
		{
			m_apTabs[i] = WorldScene.Button(pTabs, "Tab" + (i + 1), i * 1.1f - 2.0f, 1.5f);
			m_apTabs[i].onReleaseEvent.AddTarget(pRoot, "Signal_ChangeSection");
			m_apTabs[i].onReleaseEvent.AddTarget(pTabs, "SetActiveButton");
		}
		UIManager.Instance.PushPopup(pRoot.AddComponent<UIPopup>());
	}

	void Open()
	{
		Build();
		// 0.5 s is the length of the open clip.
		EngineHost.Run(0.5f);
		// Where the open clip leaves the menu (the engine stand-in computes no pose).
		m_pMenu.transform.localScale = Vector3.one;
	}

	void Tap(Component pButton)
	{
		m_pScene.Touch(pButton.transform.position);
		// One step lets the button handle the touch before the caller asserts.
		EngineHost.Step();
	}

	void Tab(int i) => Tap(m_apTabs[i]);
	void Buy(int iTab, int i) => Tap(Offer(iTab, i).btBuy);
	UIStoreButton Offer(int iTab, int i) => m_apSecs[iTab].GetComponent<UIStoreSection>().SectionButtons[i];
	static string[] Texts(UIStoreButton p) => new[] { p.tfPrice.text, p.tfQuantity.text, p.tfTitle.text, p.tfIconText.text };
	UIButton ActiveTab => m_pPopup.SectionsToggle.ActiveButton;
	/// <summary>
	/// The order is gems, gold, potions, as the purse assertions expect.
	/// </summary>
	static int[] Purse => new[] { GameData.Gems, GameData.Gold, GameData.Potions };

	[Fact]
	public void PushingThePopupOpensItOnTheGemsCatalogue()
	{
		Build();
		// The master source is paused, yet the open clip is expected at about 0.25 s, so the popup
		// opens on its own clock.
		TimeManager.Instance.MasterSource.IsPaused = true;
		EngineHost.Run(0.25f);
		Assert.True(m_pPopup.IsOpening);
		Assert.InRange(m_pMenu.GetComponent<Animation>()["QuestMenuOpen@"].time, 0.2f, 0.3f);
		Assert.Equal("Store", m_pPopup.tfPopupTitle.text);
		Assert.False(CameraManager.Instance.InputEnabled);
		Assert.True(m_apSecs[0].activeSelf && !m_apSecs[1].activeSelf);
		Assert.Equal(new[] { "$9.99", "300", "Bag of Gems", "" }, Texts(Offer(0, 2)));
		Assert.Equal("Best value", Offer(0, 2).bestValueBadge.GetComponentInChildren<UITextField>().text);
		Assert.Same(m_pPopup.free_en, m_pPopup.FreeButtonSprite.sprite);
		// The fifth gem offer is the video one: with no video loaded it reads "+3", its button is
		// disabled and its background is faded.
		Assert.Equal("+3", Offer(0, 4).tfQuantity.text);
		Assert.Equal(UIButton.StateType.Disabled, Offer(0, 4).btBuy.State);
		Assert.Equal(0.35f, Offer(0, 4).transform.FindChild("BG").GetComponent<SpriteRenderer>().color.a);
		// At 0.55 s the open clip has ended.
		EngineHost.Run(0.3f);
		Assert.False(m_pPopup.IsOpening);
	}

	[Fact]
	public void TabsSwitchToSectionsFilledFromTheCatalogue()
	{
		Open();
		Tab(1);
		Assert.Equal(new[] { "x8", "1250", "Chest of Coins", "" }, Texts(Offer(1, 3)));
		Assert.True(Offer(1, 3).bestValueBadge.activeSelf);

		Tab(2);
		Assert.Equal(new[] { "x30", "", "Coins Doubler", "+50%" }, Texts(Offer(2, 0)));
		Assert.Equal(new[] { "$1.99", "", "Coins Protector", "" }, Texts(Offer(2, 1)));
		Assert.Equal("+25%", Offer(2, 3).tfIconText.text);
		Assert.False(Offer(2, 1).btBuy.transform.FindChild("Icon").gameObject.activeSelf);

		Tab(3);
		Assert.True(m_apSecs[3].activeSelf && !m_apSecs[2].activeSelf);
		Assert.Equal(new[] { "$2.49", "", "Hero Pack", "" }, Texts(Offer(3, 1)));
		Assert.Equal("+2000", Offer(3, 1).transform.FindChild("Icons/tfCoins").GetComponent<UIBitmapTextField>().text);
	}

	[Fact]
	public void CoinsAreBoughtWithGemsNeverThroughBilling()
	{
		Open();
		// With 5 gems, the second coin offer costs 2 and gives 250 gold, leaving {3, 250, 0} and
		// logging one soft-purchase event.
		GameData.AddGems(5);
		Tab(1);
		Buy(1, 1);
		Assert.Equal(new[] { 3, 250, 0 }, Purse);
		Assert.Equal(new[] { "soft_purchase item=buyCoins,id=1,currency=gems,amount=2" }, AnalyticsService.Events);
		// With 3 gems the fourth coin offer is not bought; the popup switches to the gems tab
		// instead, and nothing goes to billing.
		Buy(1, 3);
		Assert.Equal(new[] { 3, 250, 0 }, Purse);
		Assert.Same(m_apTabs[0], ActiveTab);
		Assert.Empty(BillingService.Requests);
	}

	[Fact]
	public void CashOffersAreGivenWhenBillingPaysAndGemHelpersForGems()
	{
		Open();
		// A paid fourth helper, granted before the helpers' catalogue refill, on the fallback values.
		UIStoreSection.helperCurrencyType = s_aeHelperFallback;
		// The section must be active to receive AddHelperById; id 3 grants the collector and shows
		// its check.
		m_apSecs[2].SetActive(true);
		m_apSecs[2].SendMessage("AddHelperById", 3);
		Assert.True(GameData.HasCollector && Offer(2, 3).activeCheck.activeSelf);

		Tab(2);
		// With 0 gems the gem-priced doubler is not granted, and the popup switches to the gems
		// tab.
		Buy(2, 0);
		Assert.False(GameData.HasCoinsDoubler);
		Assert.Same(m_apTabs[0], ActiveTab);
		// The cash-priced protector is granted only when billing pays; the unpaid attempt still
		// counts as a request.
		Buy(2, 1);
		Assert.False(GameData.HasCoinsProtection);
		BillingService.PayNextPurchase();
		Buy(2, 1);
		Assert.True(GameData.HasCoinsProtection && Offer(2, 1).activeCheck.activeSelf);

		Tab(0);
		Buy(0, 1);
		Assert.Equal(0, GameData.Gems);
		BillingService.PayNextPurchase();
		Buy(0, 1);
		Tab(3);
		BillingService.PayNextPurchase();
		Buy(3, 0);
		Assert.Equal(new[] { 115, 750, 3 }, Purse);
		// Five requests in all: two for the protector, two for the gem offer and one for the pack.
		Assert.Equal(5, BillingService.Requests.Count);

		Tab(2);
		Buy(2, 0);
		Assert.Equal(85, GameData.Gems);
		Assert.True(Offer(2, 0).activeCheck.activeSelf);
	}

	[Fact]
	public void AWatchedVideoGivesTheGemsReward()
	{
		// The video is loaded before the popup opens, so the video offer is active from the start
		// and pays 3 gems without billing.
		VideoAdsService.LoadVideo();
		Open();
		Assert.Equal(UIButton.StateType.Active, Offer(0, 4).btBuy.State);
		Buy(0, 4);
		Assert.Equal(3, GameData.Gems);
		Assert.Empty(BillingService.Requests);
	}

	[Fact]
	public void CloseButtonOrActiveBackKeyClosesAndFixScrollerOpensHelpers()
	{
		Open();
		// Closing plays the close clip, and 0.6 s later the popup is inactive and camera input is
		// back.
		Tap(m_pClose);
		Assert.True(m_pMenu.GetComponent<Animation>().IsPlaying("QuestMenuClose@"));
		EngineHost.Run(0.6f);
		Assert.False(m_pPopup.gameObject.activeSelf);
		Assert.True(CameraManager.Instance.InputEnabled);

		UIManager.Instance.PushPopup(m_pPopup.GetComponent<UIPopup>());
		// FixScroller brings up the helpers section about 0.25 s later, on the third tab.
		m_pPopup.FixScroller();
		// With the close button disabled, the Escape below leaves the popup open; once the button
		// is active again, Escape closes it.
		m_pClose.State = UIButton.StateType.Disabled;
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(0.1f);
		Assert.False(m_apSecs[2].activeSelf);
		EngineHost.Run(0.15f);
		Assert.True(m_apSecs[2].activeSelf && m_pPopup.gameObject.activeSelf);
		Assert.Same(m_apTabs[2], ActiveTab);
		m_pClose.State = UIButton.StateType.Active;
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(0.6f);
		Assert.False(m_pPopup.gameObject.activeSelf);
	}

	[Fact]
	public void AnOwnedHelperShowsItsCheckMark()
	{
		Open();
		// An owned helper shows its check and hides its buy button, while the helper next to it
		// stays buyable.
		GameData.ActivateCartographer();
		Tab(2);
		Assert.True(Offer(2, 2).activeCheck.activeSelf && !Offer(2, 2).btBuy.gameObject.activeSelf);
		Assert.True(!Offer(2, 1).activeCheck.activeSelf && Offer(2, 1).btBuy.gameObject.activeSelf);
	}
}
