using UnityEngine;

/// <summary>
/// The achievements as the social service knows them, one per AchievementsManager key. It starts the
/// platform's social implementation, signs in and reports the steps of each key as they are added.
/// </summary>
public class GameCenterAchievements : MonoBehaviour
{
	public static GameCenterAchievements Instance = null;

	// Named as the AchievementsManager keys; the social implementation walks them by index from 0.
	public enum AchievementType
	{
		AduroChest, DestroyWithBow, KillFlameBatsExplosiveArrow, KillBats, ScareBeetles, TapTapGem, KillBlueMosquitos, ScareRabbits,
		FishJunk, FishGorgedSalmon, FishRainbowSeabass, FishTerrorfish, CatchFish, HeavyFish, KillMosquitos
	}

	public class Achievement
	{
		// The steps done.
		public float Perc;
	}

	private SocialImplementation m_pSocial;

	void Awake()
	{
		Instance = this;
		m_pSocial = gameObject.AddComponent<AndroidSocialImplementation>();
	}

	void Start()
	{
		m_pSocial.Init();
		m_pSocial.LogIn();
	}

	public string GetAchievementID(AchievementType eType)
	{
		return eType.ToString();
	}

	public AchievementType GetAchievementType(string strID)
	{
		return (AchievementType)System.Enum.Parse(typeof(AchievementType), strID);
	}

	public Achievement GetAchievement(AchievementType eType)
	{
		return new Achievement { Perc = AchievementsManager.Instance.GetSteps(eType.ToString()) };
	}

	// AchievementsManager hands over each key whose steps grew.
	public void ReportProgress(string strKey)
	{
		AchievementType eType = GetAchievementType(strKey);
		m_pSocial.ReportAchievementDone(eType, GetAchievement(eType).Perc);
	}

	public void OnAchievementProgressSent(AchievementType eType, bool bNewlyUnlocked)
	{
		if (bNewlyUnlocked)
			Debug.Log("Achievement unlocked: " + eType);
	}
}
