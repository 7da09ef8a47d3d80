using UnityEngine;

/// <summary>
/// The battle in progress; the player's inputs tell it of each swipe.
/// </summary>
public class BattleData : MonoBehaviour
{
	[HideInInspector]
	public PlayerInputs.SwipeDirections LastSwipe = PlayerInputs.SwipeDirections.None;
	[HideInInspector]
	public int SwipeCount = 0;

	void OnSwipeRequest(PlayerInputs.SwipeDirections eDirection)
	{
		LastSwipe = eDirection;
		SwipeCount++;
	}
}
