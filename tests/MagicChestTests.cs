using UnityEngine;
using Xunit;

public class MagicChestTests
{
	static readonly Vector3 Near = new Vector3(0.0f, 2.0f, 1.0f);
	WorldScene m_pScene;
	UIMagicChestHUD m_pHUD;

	void Build()
	{
		m_pScene = WorldScene.Build();
		GameObject pPage = WorldScene.AddPage(m_pScene.UI, "MagicChestHUD");
		m_pHUD = m_pScene.World.MagicChestHUD = pPage.AddComponent<UIMagicChestHUD>();
		m_pHUD.GoldText = Child(pPage, "gold").AddComponent<UITextField>();
		m_pHUD.GemsText = Child(pPage, "gems").AddComponent<UITextField>();
		UIManager.Instance.GoToPage("WorldHUD");
	}

	static GameObject Child(GameObject pParent, string strName)
	{
		GameObject pChild = new GameObject(strName);
		pChild.transform.parent = pParent.transform;
		return pChild;
	}

	static AduroMagicChest AddChest(Vector3 kPos)
	{
		GameObject pChest = new GameObject("MagicChest");
		pChest.layer = 8;
		pChest.transform.position = kPos;
		Child(pChest, "aura");
		Child(pChest, "camera");
		GameObject pModel = Child(pChest, "treasure_chest_model");
		Child(pModel, "inner_aura");
		Animation pAnim = pModel.AddComponent<Animation>();
		foreach (string strClip in new[] { "ChestOpen@", "ChestClose@" })
			pAnim.AddClip(new AnimationClip { name = strClip }, strClip);
		pChest.AddComponent<SphereCollider>();
		AduroMagicChest pScript = pChest.AddComponent<AduroMagicChest>();
		pScript.Mask = 1 << 8;
		pScript.PlayerExitPos = Child(pChest, "exit").transform;
		pScript.PlayerExitPos.position = kPos + new Vector3(3.0f, -2.0f, 0.0f);
		return pScript;
	}

	void Press(Vector3 kWorldPos)
	{
		EngineHost.SetMouse(m_pScene.Camera.WorldToScreenPoint(kWorldPos), true);
		EngineHost.Step();
		EngineHost.SetMouse(Vector3.zero, false);
	}

	static GameObject Part(AduroMagicChest pChest, string strPath) { return pChest.transform.FindChild(strPath).gameObject; }

	[Fact]
	public void PressingTheChestOpensTheChestView()
	{
		Build();
		AduroMagicChest pChest = AddChest(Near);
		EngineHost.Step();
		Press(Near);
		Assert.Equal("music_magic_chest", GameAudioManager.Instance.MusicSource.clip.name);
		Assert.False(m_pScene.World.Cam.InputEnabled);
		Assert.False(m_pScene.World.HUD.gameObject.activeSelf);

		EngineHost.Run(0.6f);
		Assert.True(UIRoot.Instance.FadeAlpha > 0.5f);
		Assert.Equal(Vector3.zero, m_pScene.Player.transform.position);
		EngineHost.Run(0.3f);
		Assert.Equal(pChest.PlayerExitPos.position, m_pScene.Player.transform.position);
		Assert.Equal(new Vector3(3.0f, 3.0f, -5.0f), m_pScene.Camera.transform.position);

		EngineHost.Run(1.0f);
		Assert.True(Part(pChest, "camera").activeSelf);
		Assert.Equal("MagicChestHUD", UIManager.Instance.ActivePageName);
		Assert.Equal(0.0f, UIRoot.Instance.FadeAlpha);
		Assert.Same(pChest, m_pScene.World.CurrentMagicChest);
	}

	[Fact]
	public void PressesOutOfRangeOrWithoutInputDoNothing()
	{
		Build();
		AduroMagicChest pFar = AddChest(new Vector3(0.0f, 2.0f, 4.0f));
		AduroMagicChest pNear = AddChest(new Vector3(-2.0f, 2.0f, 0.0f));
		EngineHost.Step();
		Press(pFar.transform.position);
		m_pScene.World.Cam.InputEnabled = false;
		Press(pNear.transform.position);
		EngineHost.Run(2.0f);
		Assert.Null(m_pScene.World.CurrentMagicChest);
		// The far chest, updated first, sees the press on the near one and leaves it alone.
		m_pScene.World.Cam.InputEnabled = true;
		Press(pNear.transform.position);
		Assert.Same(pNear, m_pScene.World.CurrentMagicChest);
	}

	[Fact]
	public void OpeningGivesTheRewardThenClosesTheLid()
	{
		Build();
		GameObject pQuests = new GameObject("ChestQuests");
		Quest pQuest = Child(pQuests, "OpenTheChest").AddComponent<Quest>();
		pQuest.Steps = new QuestStep[] { new QuestStep { EventName = "GenericTaskDone", Target = "AduroChest" } };
		pQuests.AddComponent<QuestManager>();
		AduroMagicChest pChest = AddChest(Near);
		pChest.EnableMagicChest();
		EngineHost.Run(2.0f);

		pChest.Open();
		Animation pAnim = Part(pChest, "treasure_chest_model").GetComponent<Animation>();
		Assert.Equal(1, AchievementsManager.Instance.GetSteps("AduroChest"));
		Assert.True(pQuest.Completed);
		Assert.Equal("treasure_big", GameAudioManager.Instance.SoundSource.clip.name);
		Assert.True(Part(pChest, "treasure_chest_model/inner_aura").activeSelf);
		EngineHost.Run(0.7f);
		Assert.True(pAnim.IsPlaying("ChestOpen@"));
		Assert.Equal(0, GameData.Gold);

		EngineHost.Run(0.4f);
		Assert.Equal(100, GameData.Gold);
		Assert.Equal("100", m_pHUD.GoldText.text);
		Assert.Equal(pChest.transform.position, GameObject.Find("Coin(Clone)").transform.position);
		Assert.Equal(2, GameData.Gems);
		Assert.Equal("2", m_pHUD.GemsText.text);
		Assert.True(AduroMagicChest.Opening);
		EngineHost.Run(0.25f);
		Assert.False(AduroMagicChest.Opening);
		Assert.True(pAnim.IsPlaying("ChestClose@"));
	}

	[Fact]
	public void DisablingTheChestGoesBackToTheWorld()
	{
		Build();
		AduroMagicChest pChest = AddChest(Near);
		pChest.EnableMagicChest();
		EngineHost.Run(2.0f);
		pChest.DisableMagicChest();
		EngineHost.Run(2.0f);
		Assert.False(GameAudioManager.Instance.MusicSource.isPlaying);
		Assert.True(m_pScene.World.HUD.gameObject.activeSelf);
		Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
		Assert.False(Part(pChest, "camera").activeSelf);
		Assert.True(m_pScene.World.Cam.InputEnabled);
		Assert.False(pChest.MagicChestEnabled);
		Assert.Equal(0.0f, UIRoot.Instance.FadeAlpha);
	}

	[Fact]
	public void TheChestCullsByDistanceUnlessDontCull()
	{
		Build();
		AduroMagicChest pChest = AddChest(new Vector3(0.0f, 0.0f, 50.0f));
		Transform pPlayer = m_pScene.Player.transform;
		EngineHost.Run(1.0f);
		Assert.True(Part(pChest, "treasure_chest_model").activeSelf);
		Assert.False(Part(pChest, "aura").activeSelf);
		pPlayer.position = new Vector3(0.0f, 0.0f, 30.0f);
		EngineHost.Run(1.0f);
		Assert.True(Part(pChest, "aura").activeSelf);

		pChest.DontCull = true;
		pPlayer.position = new Vector3(0.0f, 0.0f, -30.0f);
		EngineHost.Run(1.0f);
		Assert.True(Part(pChest, "treasure_chest_model").activeSelf);
		pChest.DontCull = false;
		EngineHost.Run(1.0f);
		Assert.False(Part(pChest, "treasure_chest_model").activeSelf);
	}
}
