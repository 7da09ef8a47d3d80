using UnityEngine;

/// <summary>
/// Turns its character about the vertical axis to face the player.
/// </summary>
public class LookPlayer : MonoBehaviour
{
	void Update()
	{
		Vector3 kToPlayer = WorldGame.Instance.PlayerTransform.position - transform.position;
		kToPlayer.y = 0.0f;
		if (kToPlayer.sqrMagnitude > 0.0f)
			transform.rotation = Quaternion.LookRotation(kToPlayer);
	}
}
