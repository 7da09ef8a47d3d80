using UnityEngine;

/// <summary>
/// The HUD shown on every page: the help notice.
/// </summary>
public class GenericHUD : MonoBehaviour
{
	public GameObject HelpNotice;

	public void HideHelpNotice()
	{
		if (HelpNotice != null)
			HelpNotice.SetActive(false);
	}
}
