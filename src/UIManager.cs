using UnityEngine;

/// <summary>
/// The UI's pages (named children, one active at a time) and its own clock, which runs on while
/// the game is paused.
/// </summary>
public class UIManager : MonoBehaviour
{
	public static UIManager Instance = null;

	public TimeSource UITimeSource = new TimeSource();

	public string ActivePageName { get; private set; }

	void Awake()
	{
		Instance = this;
		ActivePageName = string.Empty;
	}

	void Update()
	{
		UITimeSource.Advance(Time.deltaTime);
	}

	public void GoToPage(string strName)
	{
		foreach (Transform pPage in transform)
			pPage.gameObject.SetActive(pPage.name == strName);
		ActivePageName = strName;
	}
}
