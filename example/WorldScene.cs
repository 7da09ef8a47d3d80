using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the part of the world scene: builds WorldGame, the managers, the camera, the player, the
/// characters and the UI's pages, with their fields set as the scene sets them. The tests build on it too.
/// </summary>
public class WorldScene
{
	public GameObject Managers;
	public GameObject Player;
	public Camera Camera;
	public WorldGame World;
	public GameObject UI;

	public static WorldScene Build()
	{
		EngineHost.Reset();
		PlayGameServices.Reset();
		WorldScene pScene = new WorldScene();

		pScene.Managers = new GameObject("Managers");
		pScene.Managers.AddComponent<TimeManager>();
		pScene.Managers.AddComponent<GameManager>();
		pScene.Managers.AddComponent<BeastQuestDataLoader>();
		pScene.Managers.AddComponent<LocalizationsManager>();
		pScene.Managers.AddComponent<AchievementsManager>();
		pScene.Managers.AddComponent<GameplaysManager>();
		pScene.Managers.AddComponent<CutscenesManager>();
		pScene.Managers.AddComponent<BowChallengesManager>();
		pScene.Managers.AddComponent<BeastQuest_CloudManager>();
		pScene.Managers.AddComponent<GameCenterAchievements>();
		pScene.Managers.AddComponent<BeastQuest_InAppManager>();
		pScene.Managers.AddComponent<BeastQuest_CoinsServiceManager>();
		pScene.Managers.AddComponent<BeastQuest_OmniataManager>();

		GameAudioManager pAudio = pScene.Managers.AddComponent<GameAudioManager>();
		pAudio.SoundSource = pScene.Managers.AddComponent<AudioSource>();
		pAudio.UISoundSource = pScene.Managers.AddComponent<AudioSource>();
		pAudio.MusicSource = pScene.Managers.AddComponent<AudioSource>();

		EffectsManager pEffects = pScene.Managers.AddComponent<EffectsManager>();
		pEffects.CoinPrefab = EngineHost.Prefab("Coin");
		pEffects.GemCoinPrefab = EngineHost.Prefab("GemCoin");
		pEffects.PuffPrefab = EngineHost.Prefab("Puff");
		pEffects.CollectPrefab = EngineHost.Prefab("Collect");
		pEffects.MoldPrefab = EngineHost.Prefab("Mold");
		pEffects.CritterTapPrefab = EngineHost.Prefab("CritterTap");
		pEffects.WaterSplashPrefab = EngineHost.Prefab("WaterSplash");
		EposEffects pEpos = pScene.Managers.AddComponent<EposEffects>();
		foreach (FieldInfo pField in typeof(EposEffects).GetFields())
			if (pField.FieldType == typeof(GameObject))
				pField.SetValue(pEpos, EngineHost.Prefab(pField.Name));

		// The dialogs: story and character panels with their texts, the skip button, the portraits by mood.
		GameObject pDialogs = new GameObject("Dialogs"), pPanels = new GameObject("DialogsGUI");
		pDialogs.SetActive(false);
		DialogsManager pDialogsManager = pDialogs.AddComponent<DialogsManager>();
		pDialogsManager.DialogStoryText = PanelText(pDialogsManager.DialogStoryGUI = Child(pPanels, "Story"));
		pDialogsManager.DialogCharText = PanelText(pDialogsManager.DialogCharGUI = Child(pPanels, "Char"));
		Child(pDialogsManager.DialogCharGUI, "animation/SkipButton");
		foreach (string strWho in new[] { "Elena", "Tom", "Brendann", "Aduro", "Callum", "Raymond" })
			foreach (string strMood in System.Enum.GetNames(typeof(Dialog.DialogMoodTypes)))
				Child(pDialogsManager.DialogCharGUI, "animation/Portraits/" + strWho + "/" + strMood);
		pDialogs.SetActive(true);

		// The quests are children of the quest manager, in place before it wakes.
		GameObject pQuests = new GameObject("Quests");
		Quest pQuest = Child(pQuests, "ScareTheBeetles").AddComponent<Quest>();
		pQuest.Steps = new QuestStep[] { new QuestStep { EventName = "GenericTaskDone", Target = "ScareBeetles", Required = 3 } };
		pQuests.AddComponent<QuestManager>();

		GameObject pCamera = new GameObject("Main Camera");
		pCamera.tag = "MainCamera";
		pCamera.transform.position = new Vector3(0.0f, 2.0f, -6.0f);
		pScene.Camera = pCamera.AddComponent<Camera>();
		CameraManager pCam = pCamera.AddComponent<CameraManager>();

		pScene.Player = new GameObject("Player");
		pScene.Player.AddComponent<CharacterController>();
		pScene.Player.AddComponent<Character>();
		pScene.Player.AddComponent<PlayerInputs>();
		pScene.Player.AddComponent<PlayerFightLogic>();

		GameObject pWorld = new GameObject("WorldGame");
		pScene.World = pWorld.AddComponent<WorldGame>();
		pScene.World.Player = pScene.Player.AddComponent<WorldPlayer>();
		pScene.World.Cam = pCam;
		pScene.World.ArrowLayers = (1 << 11) | (1 << 12);
		pScene.World.ElennaNPC = new GameObject("Elenna").AddComponent<Elenna>();
		pScene.World.AduroNPC = new GameObject("Aduro");

		// The UI: pages under the UI manager, the HUDs and the minimap.
		pScene.UI = new GameObject("UI");
		pScene.UI.AddComponent<UIManager>();
		pScene.UI.AddComponent<UIRoot>();
		pScene.World.HUD = Child(pScene.UI, "WorldHUD").AddComponent<WorldHUD>();
		pScene.World.HUD.Buttons = new GameObject[] { new GameObject("btMenu") };
		pScene.World.BowHUD = Child(pScene.UI, "BowHUD").AddComponent<WorldHUD>();
		pScene.World.BowHUD.Buttons = new GameObject[0];
		pScene.World.FishingHUD = Child(pScene.UI, "FishingHUD").AddComponent<UIFishingHUD>();
		GameObject pChestPage = Child(pScene.UI, "MagicChestHUD");
		pScene.World.MagicChestHUD = pChestPage.AddComponent<UIMagicChestHUD>();
		pScene.World.MagicChestHUD.GoldText = Child(pChestPage, "tfGold").AddComponent<UITextField>();
		pScene.World.MagicChestHUD.GemsText = Child(pChestPage, "tfGems").AddComponent<UITextField>();
		Button(pChestPage, "btOpen", -1.0f, 1.0f).onReleaseEvent.AddTarget(pChestPage, "Signal_OnBtOpenRelease");
		Button(pChestPage, "btClose", 1.0f, 1.0f).onReleaseEvent.AddTarget(pChestPage, "Signal_OnBtCloseRelease");
		Child(pScene.UI, "EndWebDemoPage");
		pScene.World.GenericHUD = pScene.UI.AddComponent<GenericHUD>();
		pScene.World.Minimap = pScene.UI.AddComponent<Minimap>();
		pScene.World.Minimap.Icons = new GameObject[0];
		pScene.World.Minimap.IconTargets = new GameObject[0];
		UIManager.Instance.GoToPage("WorldHUD");
		return pScene;
	}

	/// <summary>
	/// The object at the path below pParent, made where missing; the last one at (fX, fY) in its parent.
	/// </summary>
	public static GameObject Child(GameObject pParent, string strPath, float fX = 0.0f, float fY = 0.0f)
	{
		foreach (string strName in strPath.Split('/'))
		{
			Transform pChild = pParent.transform.Find(strName) ?? new GameObject(strName).transform;
			pChild.parent = pParent.transform;
			pParent = pChild.gameObject;
		}
		pParent.transform.localPosition = new Vector3(fX, fY, 0.0f);
		return pParent;
	}

	/// <summary>
	/// A UI button: a collider to tap.
	/// </summary>
	public static UIButton Button(GameObject pParent, string strName, float fX = 0.0f, float fY = 0.0f)
	{
		GameObject pButton = Child(pParent, strName, fX, fY);
		pButton.AddComponent<SphereCollider>().radius = 0.25f;
		return pButton.AddComponent<UIButton>();
	}

	// A dialog panel's text, on its animated part.
	static UITextField PanelText(GameObject pPanel)
	{
		return Child(pPanel, "animation").AddComponent<Animation>().gameObject.AddComponent<UITextField>();
	}

	/// <summary>
	/// A beetle as the scene places one: model, animator, body and a collider to tap.
	/// </summary>
	public GameObject AddBeetle(Vector3 kPos, float fRespawnTime)
	{
		GameObject pBeetle = new GameObject("Beetle");
		pBeetle.transform.position = kPos;
		GameObject pModel = new GameObject("beetle_model");
		pModel.transform.parent = pBeetle.transform;
		Beatle pScript = pBeetle.AddComponent<Beatle>();
		pScript.Anim = pModel.AddComponent<Animator>();
		pScript.GFXModel = pModel;
		pScript.RespawnTime = fRespawnTime;
		pBeetle.AddComponent<Rigidbody>().isKinematic = true;
		pBeetle.AddComponent<SphereCollider>();
		return pBeetle;
	}

	/// <summary>
	/// One touch on the screen where the world point shows, for the next frame.
	/// </summary>
	public void Touch(Vector3 kWorldPos, TouchPhase ePhase = TouchPhase.Began)
	{
		EngineHost.SetTouches(new Touch { fingerId = 0, phase = ePhase, position = Camera.WorldToScreenPoint(kWorldPos) });
	}
}
