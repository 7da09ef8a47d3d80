/*
 * Follows an achievement step from AchievementsManager.AddStep to the PlayGameServices requests.
 * The cloud manager signs in on the first engine step and reads the metadata that Give set up
 * beforehand. The metadata type decides whether a step sends an unlock or an increment. Progress
 * already sent is kept in PlayerPrefs under the "ach_progr_sent_" key for each ID, so only new
 * whole steps are sent. The tests also cover saving on pause and opening the plugin screens.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SocialTests
{
	WorldScene m_pScene = WorldScene.Build();
	BeastQuest_CloudManager m_pCloud = BeastQuest_CloudManager.Instance;
	/// <summary>
	/// This is the same static list the requests are added to, so it records every request made
	/// during the test.
	/// </summary>
	List<string> m_pSent = PlayGameServices.Requests;

	static void Give(string strID, int iType, int iDone = 0, int iSteps = 0, long lStamp = -1)
	{
		// In these tests type 0 is sent as an unlock and type 1 as an increment; the stamp
		// defaults to -1 unless a test sets it.
		PlayGameServices.Achievements.Add(new GPGAchievementMetadata { achievementId = strID, type = iType, completedSteps = iDone, numberOfSteps = iSteps, lastUpdatedTimestamp = lStamp });
	}

	static void AddStep(string strKey, int iSteps = 1) => AchievementsManager.Instance.AddStep(strKey, iSteps);
	/// <summary>
	/// Counts how many times the log reports this ID as unlocked.
	/// </summary>
	static int Unlocks(string strID) => EngineHost.Log.FindAll(s => s == "Achievement unlocked: " + strID).Count;

	[Fact]
	public void AtStartItSignsInTellsTheCloudAndReadsTheMetadata()
	{
		// Progress 2 counts as already sent, so adding 3 steps sends only 3 - 2 = 1.
		PlayerPrefs.SetInt("ach_progr_sent_KillBats", 2);
		Give("ScareBeetles", 0);
		EngineHost.Step();
		Assert.True(m_pCloud.IsSignedIn);

		// Standard by its metadata: unlocked, not incremented.
		AddStep("ScareBeetles");
		// No metadata: the progress saved before counts as sent.
		AddStep("KillBats", 3);
		Assert.Equal(new[] { "unlock ScareBeetles", "increment KillBats 1" }, m_pSent);
	}

	[Fact]
	public void StepsUnlockStandardOnesAndSendNewWholeStepsOfIncrementalOnes()
	{
		Give("ScareBeetles", 0);
		Give("CatchFish", 1, 0, 5);
		EngineHost.Step();

		AddStep("ScareBeetles");
		Assert.Equal(1, Unlocks("ScareBeetles"));
		Assert.Equal(1, PlayerPrefs.GetInt("ach_progr_sent_ScareBeetles"));

		// CatchFish has 5 steps: 2 are sent and stored, then 3 more bring the stored progress to
		// 5, which logs it as unlocked once.
		AddStep("CatchFish", 2);
		Assert.Equal(2, PlayerPrefs.GetInt("ach_progr_sent_CatchFish"));
		AddStep("CatchFish", 3);
		Assert.Equal(new[] { "unlock ScareBeetles", "increment CatchFish 2", "increment CatchFish 3" }, m_pSent);
		Assert.Equal(5, PlayerPrefs.GetInt("ach_progr_sent_CatchFish"));
		Assert.Equal(1, Unlocks("CatchFish"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void FailedSignInOrSignOutLeavesItLoggedOutSendingNothing(bool bFails)
	{
		// If sign-in fails, or if it succeeds and is then signed out, the later step sends
		// nothing.
		PlayGameServices.SignInFails = bFails;
		Give("ScareBeetles", 0);
		EngineHost.Step();
		Assert.Equal(!bFails, m_pCloud.IsSignedIn);
		PlayGameServices.signOut();
		Assert.False(m_pCloud.IsSignedIn);

		AddStep("ScareBeetles");
		Assert.Empty(m_pSent);
	}

	[Fact]
	public void PausingSavesTheProgressTheMetadataSetClampedAtZero()
	{
		PlayerPrefs.SetInt("ach_progr_sent_CatchFish", 5);
		PlayerPrefs.SetInt("ach_progr_sent_KillBats", 5);
		Give("CatchFish", 1, 3, 10);
		Give("KillBats", 1, -2, 10);
		EngineHost.Step();

		// On pause the stored progress is replaced by the metadata's completedSteps: 5 becomes 3,
		// and -2 is clamped to 0.
		m_pScene.Managers.SendMessage("OnApplicationPause", true);
		Assert.Equal(3, PlayerPrefs.GetInt("ach_progr_sent_CatchFish"));
		Assert.Equal(0, PlayerPrefs.GetInt("ach_progr_sent_KillBats"));
	}

	[Fact]
	public void ARepeatedUnlockSuccessIsNotNewlyUnlocked()
	{
		Give("ScareBeetles", 0);
		// With a last-updated stamp of 1000, the unlock request is still sent but is never logged
		// as a new unlock.
		Give("TapTapGem", 0, 0, 0, 1000);
		EngineHost.Step();

		// The second unlock of the same achievement is sent again but logged only once.
		AddStep("ScareBeetles");
		AddStep("ScareBeetles");
		AddStep("TapTapGem");
		Assert.Equal(new[] { "unlock ScareBeetles", "unlock ScareBeetles", "unlock TapTapGem" }, m_pSent);
		Assert.Equal(1, Unlocks("ScareBeetles"));
		Assert.Equal(0, Unlocks("TapTapGem"));
	}

	[Fact]
	public void AchievementsAndLeaderboardsOpenThePluginScreens()
	{
		EngineHost.Step();
		AndroidSocialImplementation pSocial = m_pScene.Managers.GetComponent<AndroidSocialImplementation>();
		pSocial.ShowAchievements();
		pSocial.ShowLeaderboards();
		Assert.Equal(new[] { "show achievements", "show leaderboards" }, m_pSent);
	}
}
