using UnityEngine;

/// <summary>
/// A popup of the UI, shown over the pages by UIManager's popup stack.
/// </summary>
public class UIPopup : MonoBehaviour
{
	/// <summary>
	/// Activates the popup and sends its scripts OnShow with the popup.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		SendMessage("OnShow", this, SendMessageOptions.DontRequireReceiver);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
