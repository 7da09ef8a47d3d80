/// <summary>
/// A platform's social services: sign-in, achievements and leaderboards.
/// </summary>
public interface SocialImplementation
{
	bool IsLoggedIn {get;}

	void Init ();
	void LogIn ();
	void OnApplicationResumed ();
	void ReportAchievementDone (GameCenterAchievements.AchievementType achievementType, float perc);
	void ShowLeaderboards ();
	void ShowAchievements ();
}
