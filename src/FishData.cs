/*
 * Holds one fish's settings and the state of a single catch, and turns a catch into quest
 * notifications and achievement steps. FishPounds sets the thresholds for bigger rewards and also
 * feeds GetFishSize's display scale, and Reset clears the per-catch state for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishData : MonoBehaviour {

	// Define a whole bunch of fish types
	public enum FishTypes {

		WornBoot,
		GorgedSalmon,
		RiverTuna,
		SummerBass,
		AnyFish,
		StormscaleTrout,
		RainbowSeabass,
		Terrorfish,
	};

	[System.Serializable]
	public class FishReward
	{
		public Item.ItemID FishRewardType;

		public int FishRewardAmount = 0;
	};

	public FishTypes FishType = FishTypes.WornBoot;

	public string FishName;

	public float  FishMaxTime;			// How many seconds until this fish is lost on the line
	public float  FishStrength = 0.0f;			// How hard it is to reel this fish in

	[HideInInspector]
	public List <FishReward> FishRewards;

	[HideInInspector]
	public bool Caught = false;

	[HideInInspector]
	public float FishPounds = 0.0f;

	public bool IsJunk = false;

	public static string GetLocaleString( FishTypes eType )
	{
		return LocalizationsManager.GetLocaleString (eType.ToString());
	}

	public string GetFishName()
	{
		return GetLocaleString (FishType);
	}

	public void Reset()
	{
		Caught = false;
		FishPounds = 0.0f;
	}

	public void Catch()
	{
		Caught = true;

		// Junk adds only its own achievement step and returns before any quest notification or
		// catch count.
		if( IsJunk )
		{
			AchievementsManager.Instance.AddStep("FishJunk", 1);
			return;
		}
		else
		{
			// Special fish achievements
			if( FishType == FishTypes.GorgedSalmon )
			{
				AchievementsManager.Instance.AddStep("FishGorgedSalmon", 1);
			}
			else if( FishType == FishTypes.RainbowSeabass )
			{
				AchievementsManager.Instance.AddStep("FishRainbowSeabass", 1);
			}			
			else if( FishType == FishTypes.Terrorfish )
			{
				AchievementsManager.Instance.AddStep("FishTerrorfish", 1);
			}			
		}


		QuestManager.Instance.Notify ("CatchFish", FishType);
		AchievementsManager.Instance.AddStep("CatchFish", 1);

      	QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.Fishing);

		// Both thresholds are inclusive and checked separately: a 25 lb fish counts as a
		// big-fishing task and as a heavy fish, while a 20 lb one counts only as the task.
		if( FishPounds >= 20.0f )
		{
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.FishingBig);
		}

		if( FishPounds >= 25.0f )
		{
			AchievementsManager.Instance.AddStep("HeavyFish", 1);
		}

	}

	public Vector3 GetFishSize()
	{														// Make the fish appear around 1 meter
		if( IsJunk )
		{
			return Vector3.one;
		}

		// The scale is FishPounds / 16, clamped to 0.65–1.2. For example, 8 lb gives 0.5, raised
		// to 0.65; 16 lb gives 1; 24 lb gives 1.5, capped at 1.2.
		float f = FishPounds / 16.0f;

		if( f >= 1.2f )
		{
			f = 1.2f;
		}

		if( f <= 0.65f )
		{
			f = 0.65f;
		}

		return new Vector3(f,f,f);
	}

}
