using UnityEngine;

/// <summary>
/// A quest made of steps; its progress and completion are saved under its name.
/// </summary>
public class Quest : MonoBehaviour
{
	public QuestStep[] Steps;

	public bool Completed { get { return PlayerPrefs.GetInt("Quest_" + name, 0) == 1; } }

	public int GetStepCount(int iStep)
	{
		return PlayerPrefs.GetInt("Quest_" + name + "_" + iStep, 0);
	}

	/// <summary>
	/// Counts the event toward every unfinished step it matches; true when it counted.
	/// </summary>
	public bool Notify(string strEvent, object pParam)
	{
		if (Completed)
			return false;

		bool bCounted = false;
		bool bAllDone = true;
		for (int i = 0; i < Steps.Length; i++)
		{
			int iCount = GetStepCount(i);
			if (iCount < Steps[i].Required && Steps[i].Matches(strEvent, pParam))
			{
				iCount++;
				PlayerPrefs.SetInt("Quest_" + name + "_" + i, iCount);
				bCounted = true;
			}
			bAllDone &= iCount >= Steps[i].Required;
		}

		if (bAllDone)
			PlayerPrefs.SetInt("Quest_" + name, 1);
		if (bCounted)
			PlayerPrefs.Save();
		return bCounted;
	}
}
