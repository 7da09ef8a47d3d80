using UnityEngine;

/// <summary>
/// Runs the story's cutscenes, one at a time.
/// </summary>
public class CutscenesManager : MonoBehaviour
{
	public static CutscenesManager Instance = null;

	public GameObject CurrentCutscene;

	void Awake()
	{
		Instance = this;
	}

	public void EndCutscene()
	{
		if (CurrentCutscene != null)
			CurrentCutscene.SetActive(false);
		CurrentCutscene = null;
	}
}
