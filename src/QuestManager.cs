using UnityEngine;

/// <summary>
/// Hands the game's events to the quests under it; unfinished quests count them.
/// </summary>
public class QuestManager : MonoBehaviour
{
	public static QuestManager Instance = null;

	/// <summary>
	/// Delay before the quest menu shows the next entry.
	/// </summary>
	public static float QuestMenuDelay = 0.0f;

	private Quest[] m_pQuests;

	void Awake()
	{
		Instance = this;
		m_pQuests = GetComponentsInChildren<Quest>(true);
	}

	public void Notify(string strEvent, object pParam, bool bShowProgress = true)
	{
		foreach (Quest pQuest in m_pQuests)
		{
			if (pQuest.Notify(strEvent, pParam) && bShowProgress)
				Debug.Log("Quest " + pQuest.name + ": " + strEvent + " " + pParam);
		}
	}

	public bool HasCompleted(Quest pQuest)
	{
		return pQuest.Completed;
	}
}
