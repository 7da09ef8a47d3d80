using UnityEngine;

/// <summary>
/// The bow's effect prefabs, set in the scene.
/// </summary>
public class EposEffects : MonoBehaviour
{
	public static EposEffects Instance = null;

	public GameObject RockPuff;
	public GameObject GrassPuff;
	public GameObject WoodPuff;
	public GameObject DirtPuff;
	public GameObject GenericPuff;
	public GameObject ExplosiveArrowEffect;
	public GameObject ProtectiveBubbleFX;
	public GameObject ProtectiveBubbleFXSmash;

	void Awake()
	{
		Instance = this;
	}
}
