using UnityEngine;

/// <summary>
/// Game-wide services: the tap dispatcher and a host for coroutines that must outlive their objects.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager Instance = null;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Called on every new touch: the first collider under touch 0 gets OnTap.
	/// </summary>
	public void TouchInput()
	{
		if (Camera.main == null || Input.touchCount == 0)
			return;

		Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
		{
			hit.collider.gameObject.SendMessage("OnTap", SendMessageOptions.DontRequireReceiver);
		}
	}
}
