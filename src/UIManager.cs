using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI's pages (named children, one active at a time), its popups (a stack over the pages) and
/// its own clock, which runs on while the game is paused.
/// </summary>
public class UIManager : MonoBehaviour
{
	public static UIManager Instance = null;

	public TimeSource UITimeSource = new TimeSource();

	public string ActivePageName { get; private set; }

	private List<UIPopup> m_kPopups = new List<UIPopup>();

	void Awake()
	{
		Instance = this;
		ActivePageName = string.Empty;
	}

	void Update()
	{
		UITimeSource.Advance(Time.deltaTime);

		// The back key goes to the top popup.
		if (Input.GetKeyDown(KeyCode.Escape) && m_kPopups.Count > 0)
			m_kPopups[m_kPopups.Count - 1].SendMessage("OnBackButtonAction", SendMessageOptions.DontRequireReceiver);
	}

	public void GoToPage(string strName)
	{
		foreach (Transform pPage in transform)
			pPage.gameObject.SetActive(pPage.name == strName);
		ActivePageName = strName;
	}

	public void PushPopup(UIPopup pPopup)
	{
		m_kPopups.Add(pPopup);
		pPopup.Show();
	}

	/// <summary>
	/// Hides the top popup, if any.
	/// </summary>
	public void PopPopup()
	{
		if (m_kPopups.Count == 0)
			return;
		UIPopup pTop = m_kPopups[m_kPopups.Count - 1];
		m_kPopups.RemoveAt(m_kPopups.Count - 1);
		pTop.Hide();
	}
}
