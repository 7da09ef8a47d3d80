/*
 * Keeps a free list for each prefab. AddCachedEffect reuses the last freed instance or
 * instantiates a new one, and can replay its particles. It then starts a coroutine on
 * GameManager.Instance that, after fLife seconds, deactivates the instance and returns it to that
 * list. Instances are never destroyed here, so a pool grows to the largest number ever alive at
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pooled effects: an instance of the prefab is shown at a position for a while, then kept for reuse.
/// </summary>
public static class Effects
{
	private static Dictionary<GameObject, List<GameObject>> s_kPool = new Dictionary<GameObject, List<GameObject>>();

	public static GameObject AddCachedEffect(Vector3 kPos, GameObject pPrefab, float fLife, bool bPlayParticles = false)
	{
		List<GameObject> kFree;
		if (!s_kPool.TryGetValue(pPrefab, out kFree))
		{
			kFree = new List<GameObject>();
			s_kPool[pPrefab] = kFree;
		}
		// Entries destroyed elsewhere compare equal to null and are dropped before any is reused.
		kFree.RemoveAll(go => go == null);

		GameObject pEffect;
		if (kFree.Count > 0)
		{
			pEffect = kFree[kFree.Count - 1];
			kFree.RemoveAt(kFree.Count - 1);
			pEffect.transform.position = kPos;
			pEffect.SetActive(true);
		}
		else
		{
			pEffect = (GameObject)Object.Instantiate(pPrefab, kPos, Quaternion.identity);
		}

		if (bPlayParticles)
		{
			foreach (ParticleSystem pParticles in pEffect.GetComponentsInChildren<ParticleSystem>())
				pParticles.Play(true);
		}

		GameManager.Instance.StartCoroutine(Release(pEffect, kFree, fLife));
		return pEffect;
	}

	static IEnumerator Release(GameObject pEffect, List<GameObject> kFree, float fLife)
	{
		yield return new WaitForSeconds(fLife);
		// An instance destroyed while waiting is not put back.
		if (pEffect != null)
		{
			pEffect.SetActive(false);
			kFree.Add(pEffect);
		}
	}
}
