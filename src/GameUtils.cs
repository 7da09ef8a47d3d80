using UnityEngine;

/// <summary>
/// Small helpers shared by the game's scripts.
/// </summary>
public static class GameUtils
{
	public static Transform FindChildRecursive(Transform pParent, string strName)
	{
		foreach (Transform pChild in pParent)
		{
			if (pChild.name == strName)
				return pChild;
			Transform pFound = FindChildRecursive(pChild, strName);
			if (pFound != null)
				return pFound;
		}
		return null;
	}

	/// <summary>
	/// An instance of the prefab that removes itself after fLife seconds.
	/// </summary>
	public static GameObject Instantiate(MonoBehaviour pOwner, GameObject pPrefab, Vector3 kPos, Quaternion kRot, float fLife)
	{
		GameObject pInstance = (GameObject)Object.Instantiate(pPrefab, kPos, kRot);
		Object.Destroy(pInstance, fLife);
		return pInstance;
	}

	public static void SavePersistentStatus(GameObject pObject)
	{
		PlayerPrefs.SetInt(GetStatusKey(pObject), pObject.activeSelf ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets the saved active state, if any.
	/// </summary>
	public static void LoadPersistentStatus(GameObject pObject)
	{
		string strKey = GetStatusKey(pObject);
		if (PlayerPrefs.HasKey(strKey))
			pObject.SetActive(PlayerPrefs.GetInt(strKey) == 1);
	}

	static string GetStatusKey(GameObject pObject)
	{
		string strPath = pObject.name;
		for (Transform pParent = pObject.transform.parent; pParent != null; pParent = pParent.parent)
			strPath = pParent.name + "/" + strPath;
		return "Status_" + strPath;
	}
}
