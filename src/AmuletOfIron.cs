/*
 * Publishes a static flag and the artifact's first value for other code; enabling sets both.
 */
using UnityEngine;

public class AmuletOfIron : ArtifactBehaviour
{
	public static bool  EnabledAbility;
	public static float value1;
	
	public AmuletOfIron() : base()
	{
	}

	public override void EnableArtifactBehaviour()
	{
		EnabledAbility = true;
		value1         = m_pArtifact.GetValue1();
	}

	public override void DisableArtifactBehaviour()
	{
		// The value is left as is, so readers should check the flag first.
		EnabledAbility = false;
	}
}
