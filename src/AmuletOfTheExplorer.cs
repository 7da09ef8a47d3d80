/*
 * Keeps separate static gold and XP percentage boosts from the artifact. Each boost becomes a
 * rounded-up bonus on a base amount, and disabling sets both to zero.
 */
using UnityEngine;

public class AmuletOfTheExplorer : ArtifactBehaviour
{
	static float m_fGoldBoost;
	static float m_fXpBoost;

	public AmuletOfTheExplorer() : base()
	{
	}

	public override void EnableArtifactBehaviour()
	{
		m_fGoldBoost = m_pArtifact.GetValue1();
		m_fXpBoost   = m_pArtifact.GetValue1();
	}

	public override void DisableArtifactBehaviour()
	{
		m_fGoldBoost = 0;
		m_fXpBoost   = 0;
	}
	
	public  static int CalculateGoldIncrease(int iFromValue)
	{
		if (m_fGoldBoost <= 0)
			return 0;
		// With a 20 percent boost, a base of 12 gives 2.4, which rounds up to 3.
		return Mathf.CeilToInt(iFromValue * m_fGoldBoost * 0.01f);
	}
	
	public  static int CalculateXpIncrease(int iFromValue)
	{
		if (m_fXpBoost <= 0)
			return 0;
		// A zero or negative boost returns 0 instead of a reduction.
		return Mathf.CeilToInt(iFromValue * m_fXpBoost * 0.01f);
	}
}
