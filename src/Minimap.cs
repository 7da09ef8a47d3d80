using UnityEngine;

/// <summary>
/// The minimap: each icon shows while the object it marks is in the world.
/// </summary>
public class Minimap : MonoBehaviour
{
	public GameObject[] Icons;
	public GameObject[] IconTargets;

	public void RefreshIconsVisibility()
	{
		for (int i = 0; i < Icons.Length; i++)
			Icons[i].SetActive(IconTargets[i] != null && IconTargets[i].activeInHierarchy);
	}
}
