/*
 * Gives a percentage XP bonus while enabled, with the percentage stored in a static field shared
 * by every instance.
 */
using UnityEngine;

public class AmuletOfWisdom : ArtifactBehaviour
{
	static float m_fXpBoost;
	
	public AmuletOfWisdom() : base()
	{
	}
	
	public override void EnableArtifactBehaviour()
	{
		m_fXpBoost   = m_pArtifact.GetValue1();
	}
	
	public override void DisableArtifactBehaviour()
	{
		m_fXpBoost   = 0;
	}
	
	public  static int CalculateIncrease(int iFromValue)
	{
		if (m_fXpBoost <= 0)
			return 0;
		// Rounds up, so a 5 percent boost on 30 XP gives 1.5 and returns 2.
		return Mathf.CeilToInt(iFromValue * m_fXpBoost * 0.01f);
	}
}
