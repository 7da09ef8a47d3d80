/*
 * Turns a swipe direction into one of eight attacks. OnSwipeRequest maps the direction to an
 * attack. Attack stores it as CurrentAttack, counts it in AttackCount and cross-fades the first
 * Animator under this object to the state "attack_" plus the enum name.
 */
using UnityEngine;

/// <summary>
/// The player's fight: each swipe becomes the attack of its direction.
/// </summary>
public class PlayerFightLogic : MonoBehaviour
{
	public enum PlayerAttackTypes
	{
		downUp,
		UpDown,
		leftToRight,
		rightToLeft,
		leftToUp,
		leftToDown,
		rightToUp,
		rightToDown
	}

	[HideInInspector]
	public PlayerAttackTypes CurrentAttack;
	[HideInInspector]
	public int AttackCount = 0;

	void OnSwipeRequest(PlayerInputs.SwipeDirections eDirection)
	{
		// A direction not listed here does nothing: no attack is made and nothing is counted.
		switch (eDirection)
		{
		case PlayerInputs.SwipeDirections.Up: Attack(PlayerAttackTypes.downUp); break;
		case PlayerInputs.SwipeDirections.Down: Attack(PlayerAttackTypes.UpDown); break;
		case PlayerInputs.SwipeDirections.Right: Attack(PlayerAttackTypes.leftToRight); break;
		case PlayerInputs.SwipeDirections.Left: Attack(PlayerAttackTypes.rightToLeft); break;
		case PlayerInputs.SwipeDirections.ToUpRight: Attack(PlayerAttackTypes.leftToUp); break;
		case PlayerInputs.SwipeDirections.ToDownRight: Attack(PlayerAttackTypes.leftToDown); break;
		case PlayerInputs.SwipeDirections.ToUpLeft: Attack(PlayerAttackTypes.rightToUp); break;
		case PlayerInputs.SwipeDirections.ToDownLeft: Attack(PlayerAttackTypes.rightToDown); break;
		}
	}

	void Attack(PlayerAttackTypes eAttack)
	{
		CurrentAttack = eAttack;
		// The attack is counted even when no Animator is found.
		AttackCount++;
		Animator pAnimator = GetComponentInChildren<Animator>();
		if (pAnimator != null)
			pAnimator.CrossFade("attack_" + eAttack, 0.1f);
	}
}
