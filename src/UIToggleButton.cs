using UnityEngine;

/// <summary>
/// A row of tab buttons of which one is highlighted as the active one.
/// </summary>
public class UIToggleButton : MonoBehaviour
{
	public UIButton ActiveButton;

	public void SetActiveButton(UIButton pButton)
	{
		ActiveButton = pButton;
	}
}
