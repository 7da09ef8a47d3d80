using UnityEngine;

/// <summary>
/// The fishing HUD: it shows the hooked fish and the side it pulls to, as the fishing sets them.
/// </summary>
public class UIFishingHUD : MonoBehaviour
{
	public enum FishMarkerDirection
	{
		NONE,
		LEFT,
		RIGHT,
		RETRIEVED,
	}

	/// <summary>
	/// The fish on the line; none while nothing bites.
	/// </summary>
	public FishData HookedFish;

	/// <summary>
	/// The side the hooked fish pulls to now.
	/// </summary>
	public FishMarkerDirection FishDir = FishMarkerDirection.NONE;

	public FishMarkerDirection GetFishDir()
	{
		return HookedFish != null ? FishDir : FishMarkerDirection.NONE;
	}
}
