using UnityEngine;

public class EmblemOfTheWolf : ArtifactBehaviour
{
	public static bool  EnabledAbility;
	public static float value1;

	public override void EnableArtifactBehaviour()
	{
		EnabledAbility = true;
		value1         = m_pArtifact.GetValue1();
	}

	public override void DisableArtifactBehaviour()
	{
		EnabledAbility = false;
	}
}
