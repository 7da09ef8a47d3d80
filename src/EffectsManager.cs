/*
 * Maps each feedback kind to a prefab set in the scene and a fixed lifetime, and passes both to
 * Effects.AddCachedEffect, always replaying particles. Coins first wait fDelay seconds in a
 * coroutine on this object. ShakeEffect passes straight to CameraManager.Instance. Instance is set
 * in Awake.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The world's feedback effects; the prefabs are set in the scene.
/// </summary>
public class EffectsManager : MonoBehaviour
{
	public static EffectsManager Instance = null;

	public GameObject CoinPrefab;
	public GameObject GemCoinPrefab;
	public GameObject PuffPrefab;
	public GameObject CollectPrefab;
	public GameObject MoldPrefab;
	public GameObject CritterTapPrefab;
	public GameObject WaterSplashPrefab;

	void Awake()
	{
		Instance = this;
	}

	public void AddCoin(Vector3 kPos, int iValue, float fDelay)
	{
		StartCoroutine(AddDelayed(kPos, CoinPrefab, fDelay));
	}

	public void AddGemCoin(Vector3 kPos, int iValue, float fDelay)
	{
		StartCoroutine(AddDelayed(kPos, GemCoinPrefab, fDelay));
	}

	/// <summary>
	/// The delay is a coroutine of this object, so it stops if the object is deactivated first, and
	/// the coin never appears.
	/// </summary>
	IEnumerator AddDelayed(Vector3 kPos, GameObject pPrefab, float fDelay)
	{
		yield return new WaitForSeconds(fDelay);
		Effects.AddCachedEffect(kPos, pPrefab, 1.5f, true);
	}

	public void AddPuff(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, PuffPrefab, 2.0f, true);
	}

	public void AddCollectEffect(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, CollectPrefab, 2.0f, true);
	}

	public void AddMold(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, MoldPrefab, 10.0f, true);
	}

	public void AddCritterTap(Vector3 kPos)
	{
		Effects.AddCachedEffect(kPos, CritterTapPrefab, 1.0f, true);
	}

	/// <summary>
	/// The returned instance goes back to the pool after 2 seconds and may then be handed to
	/// another caller, so it should not be kept past that time.
	/// </summary>
	public GameObject AddWaterSplash(Vector3 kPos)
	{
		return Effects.AddCachedEffect(kPos, WaterSplashPrefab, 2.0f, true);
	}

	public void ShakeEffect(CameraManager.ShakeTypes eType, float fAmount, float fDuration, float fSideAmount, float fForwardAmount)
	{
		CameraManager.Instance.StartShake(eType, fAmount, fDuration, fSideAmount, fForwardAmount);
	}
}
