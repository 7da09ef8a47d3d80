using UnityEngine;

/// <summary>
/// Free rewards for watching a rewarded video: from the gems store, the config's
/// Free_Gems_Video_Reward gems.
/// </summary>
public class BeastQuest_CoinsServiceManager : MonoBehaviour
{
	public enum SourceType
	{
		GemsStore
	}

	public static BeastQuest_CoinsServiceManager Instance = null;

	public int NumGemsReward
	{
		get { return (int)BeastQuestDataLoader.Instance.GetConfigValue("Free_Gems_Video_Reward"); }
	}

	void Awake()
	{
		Instance = this;
	}

	public bool IsFreeGemsVideoAvailable()
	{
		return VideoAdsService.IsVideoReady();
	}

	/// <summary>
	/// Shows the video, if one is ready; a video watched to its end gives the reward.
	/// </summary>
	public void OnFreeCoinsSelected(SourceType eSource)
	{
		if (!IsFreeGemsVideoAvailable())
			return;
		VideoAdsService.ShowVideo(delegate(bool bWatched)
		{
			if (bWatched)
				GameData.AddGems(NumGemsReward, true);
		});
	}
}
