/*
 * Heals the player by a fixed amount at a fixed time interval while enabled, using static state
 * that Update reads.
 */
using UnityEngine;

public class AmuletOfRestoration : ArtifactBehaviour
{
	public static bool 		EnabledRestoration;
	public static int 		value1;
	public static int 		value2;
	static float  		  	lastRestorationTime = -1;
	
	public AmuletOfRestoration() : base()
	{
	}
	
	public override void EnableArtifactBehaviour()
	{
		EnabledRestoration = true;
		// A negative time marks the timer as not started, so the first Update after enabling
		// starts the interval rather than healing.
		lastRestorationTime = -1;
		value1 = (int)m_pArtifact.GetValue1();
		value2 = (int)m_pArtifact.GetValue2();
	}
	
	public override void DisableArtifactBehaviour()
	{
		EnabledRestoration = false;
	}

	static public void Update()
	{
		if (!EnabledRestoration)
			return;
		if (lastRestorationTime < 0)
			lastRestorationTime = TimeManager.time;
		// value2 is the interval in TimeManager time units, and value1 is the amount healed.
		if (TimeManager.time - lastRestorationTime < value2)
			return;
		lastRestorationTime = TimeManager.time;
		Character pPlayer = WorldGame.Instance.Player.Character;
		// Healing is capped at MaxHealth, so 90 health with a maximum of 100 and value1 of 20
		// becomes 100.
		pPlayer.Health = Mathf.Min(pPlayer.Health + value1, pPlayer.MaxHealth);
	}

}
