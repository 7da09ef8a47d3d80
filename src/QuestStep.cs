using UnityEngine;

/// <summary>
/// One step of a quest: Required events named EventName whose parameter matches Target (an enum
/// value's name or an object's name; empty matches any).
/// </summary>
[System.Serializable]
public class QuestStep
{
	public enum GenericTaskTypes
	{
		AduroChest,
		BrokeBarrel,
		BrokeJar,
		ScareBeetles,
		ScareRabbit,
		ScareFireToad,
		ScareCrabs,
		ScareCrow,
		Fishing,
		FishingBig,
	}

	public string EventName;
	public string Target;
	public int Required = 1;

	public bool Matches(string strEvent, object pParam)
	{
		if (strEvent != EventName)
			return false;
		if (string.IsNullOrEmpty(Target))
			return true;
		Object pObject = pParam as Object;
		return Target == (pObject != null ? pObject.name : pParam.ToString());
	}
}
