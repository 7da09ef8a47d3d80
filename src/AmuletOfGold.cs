/*
 * Gives a percentage gold bonus while enabled, storing the percentage from the artifact in a
 * static field shared by all instances, so the last enable or any disable decides it.
 */
using UnityEngine;

public class AmuletOfGold : ArtifactBehaviour
{
	static float m_fGoldBoost;

	public AmuletOfGold() : base()
	{
	}

	public override void EnableArtifactBehaviour()
	{
		m_fGoldBoost = m_pArtifact.GetValue1();
	}

	public override void DisableArtifactBehaviour()
	{
		m_fGoldBoost = 0;
	}
	
	public  static int CalculateIncrease(int iFromValue)
	{
		if (m_fGoldBoost <= 0)
			return 0;
		// Rounds up the percentage share, so 155 gold at a 10 percent boost gives 15.5 and returns
		// 16.
		return Mathf.CeilToInt(iFromValue * m_fGoldBoost * 0.01f);
	}

}
