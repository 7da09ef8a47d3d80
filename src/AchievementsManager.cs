using UnityEngine;

/// <summary>
/// Counts the steps of each achievement, saved under its key, and hands them to the social service.
/// </summary>
public class AchievementsManager : MonoBehaviour
{
	public static AchievementsManager Instance = null;

	void Awake()
	{
		Instance = this;
	}

	public int GetSteps(string strKey)
	{
		return PlayerPrefs.GetInt("Ach_" + strKey, 0);
	}

	public void AddStep(string strKey, int iSteps = 1)
	{
		PlayerPrefs.SetInt("Ach_" + strKey, GetSteps(strKey) + iSteps);
		PlayerPrefs.Save();
		GameCenterAchievements.Instance.ReportProgress(strKey);
	}
}
