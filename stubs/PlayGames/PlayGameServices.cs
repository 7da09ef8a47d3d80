// Stands in for the Play Games plugin's calls (PlayGameServices): a plain sign-in service kept in memory.
// It signs the player in, keeps the achievements it is given and answers at once through GPGManager's events.
using System;
using System.Collections.Generic;
using System.Reflection;

public static class PlayGameServices
{
	// The achievements set up on the service (type 0 standard, 1 incremental); the host gives them.
	public static readonly List<GPGAchievementMetadata> Achievements = new List<GPGAchievementMetadata>();
	// What the game asked, in order: "unlock <id>", "increment <id> <steps>", "show achievements", "show leaderboards".
	public static readonly List<string> Requests = new List<string>();
	// While set, sign-in is refused (the player cancels it or is offline).
	public static bool SignInFails;
	static bool s_bInited, s_bSignedIn, s_bFetchMetadata;

	// Back to a fresh service: nothing set up, asked or listening, signed out.
	public static void Reset()
	{
		Achievements.Clear();
		Requests.Clear();
		SignInFails = s_bInited = s_bSignedIn = s_bFetchMetadata = false;
		foreach (FieldInfo f in typeof(GPGManager).GetFields()) f.SetValue(null, null);
	}

	public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews)
	{
		s_bInited = true;
		s_bFetchMetadata = fetchMetadataAfterAuthentication;
	}

	public static void authenticate()
	{
		s_bSignedIn = s_bInited && !SignInFails;
		if (s_bSignedIn) GPGManager.authenticationSucceededEvent?.Invoke("player");
		else GPGManager.authenticationFailedEvent?.Invoke(s_bInited ? "sign-in failed" : "not initialized");
	}

	public static void signOut()
	{
		s_bSignedIn = false;
		GPGManager.userSignedOutEvent?.Invoke();
	}

	public static List<GPGAchievementMetadata> getAllAchievementMetadata()
	{
		return s_bSignedIn && s_bFetchMetadata ? new List<GPGAchievementMetadata>(Achievements) : new List<GPGAchievementMetadata>();
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		Requests.Add("unlock " + achievementId);
		GPGAchievementMetadata a = Find(achievementId, GPGManager.unlockAchievementFailedEvent);
		if (a != null) GPGManager.unlockAchievementSucceededEvent?.Invoke(achievementId, Unlock(a));
	}

	public static void incrementAchievement(string achievementId, int numSteps)
	{
		Requests.Add("increment " + achievementId + " " + numSteps);
		GPGAchievementMetadata a = Find(achievementId, GPGManager.incrementAchievementFailedEvent);
		if (a == null) return;
		a.completedSteps = Math.Min(a.completedSteps + numSteps, a.numberOfSteps);
		GPGManager.incrementAchievementSucceededEvent?.Invoke(achievementId, a.completedSteps == a.numberOfSteps && Unlock(a));
	}

	public static void showAchievements() => Requests.Add("show achievements");
	public static void showLeaderboards() => Requests.Add("show leaderboards");

	static GPGAchievementMetadata Find(string achievementId, Action<string, string> failed)
	{
		GPGAchievementMetadata a = s_bSignedIn ? Achievements.Find(x => x.achievementId == achievementId) : null;
		if (a == null) failed?.Invoke(achievementId, s_bSignedIn ? "unknown achievement" : "not signed in");
		return a;
	}

	// Marks it unlocked; true when it was not yet.
	static bool Unlock(GPGAchievementMetadata a)
	{
		bool bNew = a.lastUpdatedTimestamp == -1;
		a.lastUpdatedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		return bNew;
	}
}
