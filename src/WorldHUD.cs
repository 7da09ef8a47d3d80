using UnityEngine;

/// <summary>
/// The world's HUD and its buttons.
/// </summary>
public class WorldHUD : MonoBehaviour
{
	public GameObject[] Buttons;

	public void SetHUDButtonsVisibility(bool bVisible)
	{
		foreach (GameObject pButton in Buttons)
			pButton.SetActive(bVisible);
	}
}
