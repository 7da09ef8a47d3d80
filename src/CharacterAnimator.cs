using UnityEngine;

/// <summary>
/// Plays a character's animations on its animator.
/// </summary>
public class CharacterAnimator : MonoBehaviour
{
	void OnIdle()
	{
		GetComponentInChildren<Animator>().CrossFade("idle", 0.2f);
	}
}
