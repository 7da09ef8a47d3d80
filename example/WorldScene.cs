using UnityEngine;

/// <summary>
/// Plays the part of the world scene: builds WorldGame, the managers, the camera and the player,
/// with their fields set as the scene sets them. The tests build on it too.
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
		WorldScene pScene = new WorldScene();

		pScene.Managers = new GameObject("Managers");
		pScene.Managers.AddComponent<TimeManager>();
		pScene.Managers.AddComponent<GameManager>();
		pScene.Managers.AddComponent<BeastQuestDataLoader>();
		pScene.Managers.AddComponent<LocalizationsManager>();
		pScene.Managers.AddComponent<AchievementsManager>();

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

		// The quests are children of the quest manager, in place before it wakes.
		GameObject pQuests = new GameObject("Quests");
		Quest pQuest = new GameObject("ScareTheBeetles").AddComponent<Quest>();
		pQuest.transform.parent = pQuests.transform;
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

		// The UI: pages under the UI manager, the HUDs and the minimap.
		pScene.UI = new GameObject("UI");
		pScene.UI.AddComponent<UIManager>();
		pScene.UI.AddComponent<UIRoot>();
		pScene.World.HUD = AddPage(pScene.UI, "WorldHUD").AddComponent<WorldHUD>();
		pScene.World.HUD.Buttons = new GameObject[] { new GameObject("btMenu") };
		pScene.World.GenericHUD = pScene.UI.AddComponent<GenericHUD>();
		pScene.World.Minimap = pScene.UI.AddComponent<Minimap>();
		pScene.World.Minimap.Icons = new GameObject[0];
		pScene.World.Minimap.IconTargets = new GameObject[0];
		UIManager.Instance.GoToPage("WorldHUD");
		return pScene;
	}

	public static GameObject AddPage(GameObject pUI, string strName)
	{
		GameObject pPage = new GameObject(strName);
		pPage.transform.parent = pUI.transform;
		return pPage;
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
