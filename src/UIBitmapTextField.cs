using UnityEngine;

/// <summary>
/// A short text drawn with a bitmap font (numbers on icons).
/// </summary>
public class UIBitmapTextField : MonoBehaviour
{
	public string text = string.Empty;
}
