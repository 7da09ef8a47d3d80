/*
 * Checks fish catching and the fishing bobber. Fish builds a FishData of a given type and weight;
 * catching it moves quests and achievements by its type and weight, while junk counts only as
 * junk. The bobber test moves the bobber through its states by setting the world's fishing spot
 * and the HUD's hooked fish and pull direction, and counts water splashes with a marker component
 * on the splash prefab.
 */
using UnityEngine;
using Xunit;
using F = FishData.FishTypes;
using D = UIFishingHUD.FishMarkerDirection;

public class FishingTests
{
	static FishData Fish(F eType, float fPounds)
	{
		FishData pFish = new GameObject("Fish").AddComponent<FishData>();
		pFish.FishType = eType;
		pFish.FishPounds = fPounds;
		return pFish;
	}
	static int Steps(string strKey) => AchievementsManager.Instance.GetSteps(strKey);

	/// <summary>
	/// Rows check the edges: 19.9 lb misses FishingBig while 20 lb reaches it; only the 25 lb fish
	/// counts as HeavyFish; SummerBass is drawn smaller and has no achievement of its own.
	/// </summary>
	[Theory]
	[InlineData(F.SummerBass, 8.0f, 0, 0, 0.65f)]
	[InlineData(F.GorgedSalmon, 19.9f, 0, 0, 1.2f)]
	[InlineData(F.RainbowSeabass, 20.0f, 1, 0, 1.2f)]
	[InlineData(F.Terrorfish, 25.0f, 1, 1, 1.2f)]
	public void ACaughtFishCountsTowardItsQuestsAndAchievementsByTypeAndWeight(F eType, float fPounds, int iBig, int iHeavy, float fSize)
	{
		WorldScene.Build();
		// The first quest's event is CatchFish, with the fish type as its target and name.
		CreaturesTests.Quests("CatchFish:" + eType, "Fishing", "FishingBig");
		FishData pFish = Fish(eType, fPounds);
		Assert.Equal(Vector3.one * fSize, pFish.GetFishSize());
		pFish.Catch();
		Assert.True(pFish.Caught);
		Assert.Equal(1, CreaturesTests.Done(eType.ToString()));
		Assert.Equal(1, CreaturesTests.Done("Fishing"));
		Assert.Equal(iBig, CreaturesTests.Done("FishingBig"));
		Assert.Equal(iHeavy, Steps("HeavyFish"));
		Assert.Equal(1, Steps("CatchFish"));
		Assert.Equal(eType == F.SummerBass ? 0 : 1, Steps("Fish" + eType));
	}

	[Fact]
	public void JunkCountsOnlyAsJunkAndAResetFishIsNotCaught()
	{
		WorldScene.Build();
		CreaturesTests.Quests("Fishing");
		FishData pBoot = Fish(F.WornBoot, 30.0f);
		pBoot.IsJunk = true;
		Assert.Equal("Worn Boot", pBoot.GetFishName());
		// Junk keeps unit size whatever its weight.
		Assert.Equal(Vector3.one, pBoot.GetFishSize());
		pBoot.Catch();
		Assert.Equal(1, Steps("FishJunk"));
		Assert.Equal(0, Steps("CatchFish") + Steps("HeavyFish") + CreaturesTests.Done("Fishing"));
		pBoot.Reset();
		Assert.False(pBoot.Caught);
		Assert.Equal(0.0f, pBoot.FishPounds);
	}

	/// <summary>
	/// Counts every activation of the splash prefab, so each splash shown counts once.
	/// </summary>
	class Splash : MonoBehaviour { public static int Count; void OnEnable() { Count++; } }

	[Fact]
	public void TheBobberDriftsAtASpotIsPulledByTheFishAndJumpsOnRetrieve()
	{
		WorldScene pScene = WorldScene.Build();
		UIFishingHUD pHUD = pScene.World.FishingHUD;
		EffectsManager.Instance.WaterSplashPrefab.AddComponent<Splash>();
		Splash.Count = 0;
		GameObject pGo = new GameObject("Bobber");
		Vector3 kStart = pGo.transform.position = new Vector3(1.0f, 0.0f, 1.0f);
		pGo.AddComponent<Animation>().AddClip(new AnimationClip(), "BobberJump@");
		FishingBobber pBobber = pGo.AddComponent<FishingBobber>();
		// With no fishing spot and no hooked fish, the bobber stays where it was placed.
		EngineHost.Run(3.0f);
		Assert.Equal(kStart, pGo.transform.position);

		pScene.World.CurrentFishingSpot = new GameObject("FishingSpot");
		EngineHost.Run(3.0f);
		// At a fishing spot it drifts only slightly, less than 0.1.
		Assert.InRange((pGo.transform.position - kStart).magnitude, 0.0001f, 0.1f);

		pHUD.HookedFish = Fish(F.RiverTuna, 10.0f);
		// LEFT pulls the bobber toward -x and -z, and RIGHT toward +x and +z.
		pHUD.FishDir = D.LEFT;
		EngineHost.Run(1.5f);
		Vector3 kPull = pGo.transform.position - kStart;
		Assert.True(kPull.x < -0.1f && kPull.z < -0.1f);
		pHUD.FishDir = D.RIGHT;
		EngineHost.Run(28.5f);
		kPull = pGo.transform.position - kStart;
		Assert.True(kPull.x > 0.1f && kPull.z > 0.1f);
		// About one re-read in four splashes; the pull re-reads every 0.2-0.4 s.
		Assert.InRange(Splash.Count, 12, 35);

		// Retrieve plays the jump and holds the bobber in place; Reset then returns it to its
		// start.
		pBobber.Retrieve();
		Assert.True(pGo.GetComponent<Animation>().IsPlaying("BobberJump@"));
		Vector3 kPos = pGo.transform.position;
		EngineHost.Run(1.0f);
		Assert.Equal(kPos, pGo.transform.position);
		pBobber.Reset();
		Assert.Equal(kStart, pGo.transform.position);
	}
}
