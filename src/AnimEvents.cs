/*
 * Spawns a burst of palm-fall effects and a small downward camera shake.
 */
using UnityEngine;

public class AnimEvents : MonoBehaviour 
{
	public Transform	FallPosition;
	public GameObject	FX_PalmFall;
	
	public void	AddPalmFallPuff()
	{
		CameraManager.Instance.StartShake(CameraManager.ShakeTypes.MoreDown, 0.05f, 0.1f, 0.1f, 0.1f);
		// Five copies at -1, -0.5, 0, 0.5 and 1 units along FallPosition's up axis, each destroyed
		// after 4 seconds.
		Destroy(Instantiate(FX_PalmFall, FallPosition.position, Quaternion.identity) as GameObject, 4.0f);
		Destroy(Instantiate(FX_PalmFall, FallPosition.position + FallPosition.up * -0.5f, Quaternion.identity) as GameObject, 4.0f);
		Destroy(Instantiate(FX_PalmFall, FallPosition.position + FallPosition.up * 0.5f, Quaternion.identity) as GameObject, 4.0f);
		Destroy(Instantiate(FX_PalmFall, FallPosition.position + FallPosition.up * 1.0f, Quaternion.identity) as GameObject, 4.0f);
		Destroy(Instantiate(FX_PalmFall, FallPosition.position + FallPosition.up * -1.0f, Quaternion.identity) as GameObject, 4.0f);
	}
}
