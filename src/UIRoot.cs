using System.Collections;
using UnityEngine;

/// <summary>
/// The UI's root: the full-screen fader, page opening and the shared UI materials.
/// </summary>
public class UIRoot : MonoBehaviour
{
	public static UIRoot Instance = null;

	public SpriteRenderer Fader;
	public Material FontMaskedMaterial;

	[HideInInspector]
	public float FadeAlpha = 0.0f;

	void Awake()
	{
		Instance = this;
	}

	public void FadeToBlack(float fTime)
	{
		StopAllCoroutines();
		StartCoroutine(Fade(1.0f, fTime));
	}

	public void FadeToTransparent(float fTime)
	{
		StopAllCoroutines();
		StartCoroutine(Fade(0.0f, fTime));
	}

	/// <summary>
	/// Moves the fader's alpha to fTarget over fTime seconds of UI time.
	/// </summary>
	IEnumerator Fade(float fTarget, float fTime)
	{
		TimeSource pClock = UIManager.Instance.UITimeSource;
		float fStart = pClock.TotalTime;
		float fFrom = FadeAlpha;
		while (FadeAlpha != fTarget)
		{
			float t = fTime <= 0.0f ? 1.0f : Mathf.Clamp01((pClock.TotalTime - fStart) / fTime);
			FadeAlpha = Mathf.Lerp(fFrom, fTarget, t);
			if (Fader != null)
				Fader.color = new Color(0.0f, 0.0f, 0.0f, FadeAlpha);
			if (t < 1.0f)
				yield return null;
			else
				FadeAlpha = fTarget;
		}
	}

	public void OpenPage(string strName)
	{
		UIManager.Instance.GoToPage(strName);
	}
}
