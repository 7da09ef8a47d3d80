/*
 * Exposes a static enabled flag and the artifact's first value; disabling clears only the flag.
 */
using UnityEngine;

public class AmuletOfTheHealer : ArtifactBehaviour
{
	public static bool  EnabledAbility;
	public static float value1;
	
	public AmuletOfTheHealer() : base()
	{
	}
	
	public override void EnableArtifactBehaviour()
	{
		EnabledAbility = true;
		value1 = m_pArtifact.GetValue1();
	}
	
	public override void DisableArtifactBehaviour()
	{
		EnabledAbility = false;
	}

}
