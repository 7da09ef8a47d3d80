using UnityEngine;

/// <summary>
/// The world scene's hub; its fields are set in the scene.
/// </summary>
public class WorldGame : MonoBehaviour
{
	public static WorldGame Instance = null;

	public WorldPlayer Player;
	public CameraManager Cam;
	public WorldHUD HUD;
	public WorldHUD BowHUD;
	public GenericHUD GenericHUD;
	public UIMagicChestHUD MagicChestHUD;
	public Minimap Minimap;
	public Elenna ElennaNPC;
	public GameObject AduroNPC;
	[HideInInspector]
	public AduroMagicChest CurrentMagicChest;
	public UIFishingHUD FishingHUD;
	/// <summary>
	/// The fishing spot the player fishes at; none while not fishing.
	/// </summary>
	public GameObject CurrentFishingSpot;
	public LayerMask ArrowLayers;

	public Transform PlayerTransform { get { return Player.transform; } }

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Everything on the arrow layers along the ray, nearest first.
	/// </summary>
	public RaycastHit[] ArrowRaycast(Vector3 kFrom, Vector3 kDir, float fDistance)
	{
		RaycastHit[] akHits = Physics.RaycastAll(kFrom, kDir, fDistance, ArrowLayers);
		System.Array.Sort(akHits, (a, b) => a.distance.CompareTo(b.distance));
		return akHits;
	}

	/// <summary>
	/// A debug mark only: a cross of radius fRadius drawn at the point for a second.
	/// </summary>
	public void AddDebugSphere(Vector3 kPos, float fRadius)
	{
		Debug.DrawLine(kPos - Vector3.up * fRadius, kPos + Vector3.up * fRadius, Color.green, 1.0f);
		Debug.DrawLine(kPos - Vector3.right * fRadius, kPos + Vector3.right * fRadius, Color.green, 1.0f);
	}

	/// <summary>
	/// Shows gfx while the body is within fDistance of the player, checked every fEvery seconds.
	/// </summary>
	public static void HandleCulling(Rigidbody pBody, GameObject pGfx, float fDistance, ref float fTimer, float fEvery)
	{
		float fTime = TimeManager.time;
		if (fTime - fTimer < fEvery)
			return;

		fTimer = fTime;
		float fDistSq = (Instance.PlayerTransform.position - pBody.position).sqrMagnitude;
		bool bVisible = fDistSq <= fDistance * fDistance;
		if (pGfx.activeSelf != bVisible)
			pGfx.SetActive(bVisible);
	}

	/// <summary>
	/// World input is allowed while the camera takes input.
	/// </summary>
	public static bool IsValidInput()
	{
		return Instance.Cam.InputEnabled;
	}

	/// <summary>
	/// A chest may be used while no dialog and no chest view is open.
	/// </summary>
	public static bool CanInteractWithChest()
	{
		if (DialogsManager.Instance != null && DialogsManager.Instance.IsInDialog)
			return false;
		return Instance.CurrentMagicChest == null || !Instance.CurrentMagicChest.MagicChestEnabled;
	}
}
