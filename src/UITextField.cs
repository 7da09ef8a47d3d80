using UnityEngine;

/// <summary>
/// A text of the UI, drawn by the text mesh on its object.
/// </summary>
public class UITextField : MonoBehaviour
{
	public int size = 32;
	public TextAnchor alignment = TextAnchor.UpperLeft;

	private string m_strText = string.Empty;

	public string text
	{
		get { return m_strText; }
		set
		{
			m_strText = value;
			TextMesh pMesh = GetComponent<TextMesh>();
			if (pMesh != null)
				pMesh.text = value;
		}
	}

	/// <summary>
	/// Hands size and alignment to the text mesh.
	/// </summary>
	public void ApplyParameters()
	{
		TextMesh pMesh = GetComponent<TextMesh>();
		if (pMesh == null)
			return;
		pMesh.fontSize = size;
		pMesh.anchor = alignment;
	}

	public void ChangeMaterial(Material pMaterial)
	{
		GetComponent<Renderer>().material = pMaterial;
	}
}
