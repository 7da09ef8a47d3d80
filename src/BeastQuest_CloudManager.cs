using UnityEngine;

/// <summary>
/// Cloud saving through the player's Play Games account: it may save only while signed in.
/// </summary>
public class BeastQuest_CloudManager : MonoBehaviour
{
	public static BeastQuest_CloudManager Instance = null;

	[HideInInspector]
	public bool IsSignedIn = false;

	void Awake()
	{
		Instance = this;
	}

	public void OnPlayServicesLoginSuccess()
	{
		IsSignedIn = true;
	}

	public void OnPlayServicesLogout()
	{
		IsSignedIn = false;
	}
}
