/*
 * Toggles a static flag and value from the artifact, then asks the player object to reset its
 * maximum health from the rank-based maximum.
 */
using UnityEngine;

public class AmuletOfLife : ArtifactBehaviour
{
	public static bool EnabledAbility;
	public static int value1;
	
	public AmuletOfLife() : base()
	{
	}
	
	public override void EnableArtifactBehaviour()
	{
		EnabledAbility = true;
		value1 = (int)m_pArtifact.GetValue1();
		// The flag is set before the message is sent, and DontRequireReceiver keeps the call from
		// failing when nothing handles it.
		WorldGame.Instance.Player.SendMessage("OnResetHealthOnlyMax", GameplaysManager.Instance.MaxPlayerHealthBasedOnRank(), SendMessageOptions.DontRequireReceiver);
	}
	
	public override void DisableArtifactBehaviour()
	{
		EnabledAbility = false;
		// Same reset message as in enabling, sent after the flag is cleared.
		WorldGame.Instance.Player.SendMessage("OnResetHealthOnlyMax", GameplaysManager.Instance.MaxPlayerHealthBasedOnRank(), SendMessageOptions.DontRequireReceiver);
	}
}
