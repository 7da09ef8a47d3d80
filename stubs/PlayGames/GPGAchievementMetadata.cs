// Stands in for the Play Games plugin's achievement record (GPGAchievementMetadata) as the service keeps it.
public class GPGAchievementMetadata
{
	public string achievementId;
	// 0 standard, 1 incremental.
	public int type;
	public int completedSteps;
	// The steps an incremental one needs to unlock.
	public int numberOfSteps;
	// -1 while locked.
	public long lastUpdatedTimestamp = -1;
}
