using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button of the UI: a tap on its collider (OnTap, from GameManager.TouchInput) while Active sends
/// each release target's method the button.
/// </summary>
public class UIButton : MonoBehaviour
{
	public enum StateType
	{
		Active,
		Disabled
	}

	/// <summary>
	/// The methods the scene wires to the button: a method name on a target object.
	/// </summary>
	public class ButtonEvent
	{
		private List<KeyValuePair<GameObject, string>> m_kTargets = new List<KeyValuePair<GameObject, string>>();

		public void AddTarget(GameObject pTarget, string strMethod)
		{
			m_kTargets.Add(new KeyValuePair<GameObject, string>(pTarget, strMethod));
		}

		public void Send(UIButton pButton)
		{
			foreach (KeyValuePair<GameObject, string> kTarget in m_kTargets.ToArray())
				kTarget.Key.SendMessage(kTarget.Value, pButton);
		}
	}

	public StateType State = StateType.Active;
	public ButtonEvent onReleaseEvent = new ButtonEvent();

	void OnTap()
	{
		if (State == StateType.Active)
			onReleaseEvent.Send(this);
	}
}
