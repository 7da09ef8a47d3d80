using UnityEngine;

/// <summary>
/// The bow challenges; tells whether one is running.
/// </summary>
public class BowChallengesManager : MonoBehaviour
{
	public static BowChallengesManager Instance = null;

	[HideInInspector]
	public bool IsInChallenge = false;

	void Awake()
	{
		Instance = this;
	}
}
