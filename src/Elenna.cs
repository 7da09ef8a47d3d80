using UnityEngine;

/// <summary>
/// Elenna, the companion; the player may control her, and the bow may be on.
/// </summary>
public class Elenna : MonoBehaviour
{
	public static bool BowEnabled = false;

	public bool ControlledByPlayer = false;

	public bool IsControlledByPlayer()
	{
		return ControlledByPlayer;
	}
}
