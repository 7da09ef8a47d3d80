/*
 * Builds treasure chests in a fresh world scene and drives them with touches and timed engine
 * steps, checking the chest view's open and close cycle, which presses it ignores, and how it
 * culls by distance. AddChest puts together the child objects, clips, layer and exit point that
 * the chest script reads. Press turns a world point or a chest HUD button name into one touch
 * followed by one engine step. The main test is a single timeline: every Run adds to the time of
 * the steps before it, so the fade, move and reward checks depend on their order.
 */
using UnityEngine;
using Xunit;

public class MagicChestTests
{
	/// <summary>
	/// The main test's chest stands here, and touching this same point is what opens its view.
	/// </summary>
	static readonly Vector3 Near = new Vector3(0.0f, 2.0f, 1.0f);
	/// <summary>
	/// xUnit makes a new instance for each test, so each test gets its own scene.
	/// </summary>
	WorldScene m_pScene = WorldScene.Build();

	static AduroMagicChest AddChest(Vector3 kPos)
	{
		GameObject pChest = new GameObject("MagicChest");
		// Layer 8 is the only layer in the Mask set below, so the chest sits on the layer its own
		// mask selects.
		pChest.layer = 8;
		pChest.transform.position = kPos;
		// These child paths are the ones the tests later toggle and read through Part.
		WorldScene.Child(pChest, "aura");
		WorldScene.Child(pChest, "camera");
		WorldScene.Child(pChest, "treasure_chest_model/inner_aura");
		Animation pAnim = WorldScene.Child(pChest, "treasure_chest_model").AddComponent<Animation>();
		foreach (string strClip in new[] { "ChestOpen@", "ChestClose@" })
			pAnim.AddClip(new AnimationClip { name = strClip }, strClip);
		pChest.AddComponent<SphereCollider>();
		AduroMagicChest pScript = pChest.AddComponent<AduroMagicChest>();
		pScript.Mask = 1 << 8;
		pScript.PlayerExitPos = WorldScene.Child(pChest, "exit").transform;
		pScript.PlayerExitPos.position = kPos + new Vector3(3.0f, -2.0f, 0.0f);
		return pScript;
	}

	void Press(Vector3 kWorldPos)
	{
		m_pScene.Touch(kWorldPos);
		// One step lets the chest's update see the touch before the caller asserts.
		EngineHost.Step();
	}

	void Press(string strButton) => Press(m_pScene.World.MagicChestHUD.transform.Find(strButton).position);
	static GameObject Part(AduroMagicChest pChest, string strPath) { return pChest.transform.FindChild(strPath).gameObject; }

	[Fact]
	public void TouchesOpenTheViewThenTheChestThenLeaveTheView()
	{
		// The quest's only step waits for GenericTaskDone on AduroChest, so opening the chest must
		// complete it.
		GameObject pQuests = new GameObject("ChestQuests");
		Quest pQuest = WorldScene.Child(pQuests, "OpenTheChest").AddComponent<Quest>();
		pQuest.Steps = new QuestStep[] { new QuestStep { EventName = "GenericTaskDone", Target = "AduroChest" } };
		pQuests.AddComponent<QuestManager>();
		AduroMagicChest pChest = AddChest(Near);
		UIMagicChestHUD pHUD = m_pScene.World.MagicChestHUD;
		AudioSource pMusic = GameAudioManager.Instance.MusicSource;
		// This first step starts the components before any touch arrives.
		EngineHost.Step();

		// The view: chest music and no world input at once; the player and camera move under the fade.
		Press(Near);
		Assert.Equal("music_magic_chest", pMusic.clip.name);
		Assert.False(m_pScene.World.Cam.InputEnabled || m_pScene.World.HUD.gameObject.activeSelf);
		// At 0.6 s the fade is past half and the player has not moved yet; by 0.9 s the player
		// stands at the exit.
		EngineHost.Run(0.6f);
		Assert.True(UIRoot.Instance.FadeAlpha > 0.5f);
		Assert.Equal(Vector3.zero, m_pScene.Player.transform.position);
		EngineHost.Run(0.3f);
		Assert.Equal(pChest.PlayerExitPos.position, m_pScene.Player.transform.position);
		Assert.Equal(new Vector3(3.0f, 3.0f, -5.0f), m_pScene.Camera.transform.position);
		// About 1.9 s after the touch, the chest camera is on, the chest HUD page is showing and
		// the fade is back to zero.
		EngineHost.Run(1.0f);
		Assert.True(Part(pChest, "camera").activeSelf);
		Assert.Equal("MagicChestHUD", UIManager.Instance.ActivePageName);
		Assert.Equal(0.0f, UIRoot.Instance.FadeAlpha);

		// Open: the step, the quest, the sounds and animation, the reward 0.75 s in; not again while it opens.
		Press("btOpen");
		Animation pAnim = Part(pChest, "treasure_chest_model").GetComponent<Animation>();
		Assert.True(pQuest.Completed);
		Assert.Equal(new[] { "open_chest", "treasure_big" }, GameAudioManager.Instance.SoundSource.Played.ConvertAll(c => c.name));
		Assert.True(Part(pChest, "treasure_chest_model/inner_aura").activeSelf);
		// This second press comes 0.7 s into the opening and must be ignored: the open clip keeps
		// playing and the step count stays at 1.
		EngineHost.Run(0.7f);
		Press("btOpen");
		Assert.True(pAnim.IsPlaying("ChestOpen@"));
		Assert.Equal(1, AchievementsManager.Instance.GetSteps("AduroChest"));
		// No gold yet, because the reward is due 0.75 s in.
		Assert.Equal(0, GameData.Gold);
		// At 1.1 s the reward has been paid (100 gold, 2 gems, shown in the HUD texts) and a coin
		// has been spawned at the chest.
		EngineHost.Run(0.4f);
		Assert.Equal(new[] { 100, 2 }, new[] { GameData.Gold, GameData.Gems });
		Assert.Equal(new[] { "100", "2" }, new[] { pHUD.GoldText.text, pHUD.GemsText.text });
		Assert.Equal(pChest.transform.position, GameObject.Find("Coin(Clone)").transform.position);
		// At 1.35 s the opening is over and the close clip is playing.
		EngineHost.Run(0.25f);
		Assert.True(!AduroMagicChest.Opening && pAnim.IsPlaying("ChestClose@"));

		// Close: back to the world, and a later touch opens the view again.
		Press("btClose");
		// Two seconds after the close press, the music, chest camera and chest view are all off
		// and world input is back.
		EngineHost.Run(2.0f);
		Assert.False(pMusic.isPlaying || Part(pChest, "camera").activeSelf || pChest.MagicChestEnabled);
		Assert.True(m_pScene.World.HUD.gameObject.activeSelf && m_pScene.World.Cam.InputEnabled);
		Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
		Assert.Equal(0.0f, UIRoot.Instance.FadeAlpha);
		Press(Near);
		Assert.True(pMusic.isPlaying && !m_pScene.World.Cam.InputEnabled);
	}

	[Fact]
	public void PressesOutOfRangeOrWithoutInputDoNothing()
	{
		// At z = 4 this chest is too far to respond; the one at (-2, 2, 0) is close enough.
		AduroMagicChest pFar = AddChest(new Vector3(0.0f, 2.0f, 4.0f));
		AduroMagicChest pNear = AddChest(new Vector3(-2.0f, 2.0f, 0.0f));
		EngineHost.Step();
		Press(pFar.transform.position);
		// With camera input off, even the near chest ignores the press.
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
	public void TheChestCullsByDistanceUnlessDontCull()
	{
		// The chest stands 50 away from the player, who starts at the origin: the model stays on
		// but the aura is culled until the player comes within 20.
		AduroMagicChest pChest = AddChest(new Vector3(0.0f, 0.0f, 50.0f));
		Transform pPlayer = m_pScene.Player.transform;
		EngineHost.Run(1.0f);
		Assert.True(Part(pChest, "treasure_chest_model").activeSelf);
		Assert.False(Part(pChest, "aura").activeSelf);
		pPlayer.position = new Vector3(0.0f, 0.0f, 30.0f);
		EngineHost.Run(1.0f);
		Assert.True(Part(pChest, "aura").activeSelf);

		// DontCull keeps the model on even 80 away; once it is cleared, the model goes off within
		// a second.
		pChest.DontCull = true;
		pPlayer.position = new Vector3(0.0f, 0.0f, -30.0f);
		EngineHost.Run(1.0f);
		Assert.True(Part(pChest, "treasure_chest_model").activeSelf);
		pChest.DontCull = false;
		EngineHost.Run(1.0f);
		Assert.False(Part(pChest, "treasure_chest_model").activeSelf);
	}
}
