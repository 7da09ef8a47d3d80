/*
 * Points a swipe hint arrow in the direction of a player attack. Its swipe animation loops on the
 * UI time source rather than the animation's own clock.
 */
using UnityEngine;

public class UISwipeArrow : MonoBehaviour {
	
	protected TimeSource uiTimeSource;
	public Animator arrowAnimator;
	public Animation arrowAnim;
	protected float animStartTime;
	
	/// <summary>
	/// Rotates around z only. For example, leftToRight is -90 degrees and rightToUp is 45 degrees,
	/// relative to downUp at 0.
	/// </summary>
	public void SetSwipeArrow( PlayerFightLogic.PlayerAttackTypes direction)
	{
		switch(direction)
		{
			case PlayerFightLogic.PlayerAttackTypes.downUp:
				transform.eulerAngles = new Vector3(0f,0f,0f);
				break;
			case PlayerFightLogic.PlayerAttackTypes.UpDown:
				transform.eulerAngles = new Vector3(0f,0f,180f);
				break;
			case PlayerFightLogic.PlayerAttackTypes.leftToRight:
				transform.eulerAngles = new Vector3(0f,0f,-90f);
				break;
			
			case PlayerFightLogic.PlayerAttackTypes.rightToLeft:
				transform.eulerAngles = new Vector3(0f,0f,90f);
				break;
			case PlayerFightLogic.PlayerAttackTypes.leftToUp:
				transform.eulerAngles = new Vector3(0f,0f,-45f);
				break;
			case PlayerFightLogic.PlayerAttackTypes.leftToDown:
				transform.eulerAngles = new Vector3(0f,0f,-135f);
				break;
			case PlayerFightLogic.PlayerAttackTypes.rightToUp:
				transform.eulerAngles = new Vector3(0f,0f,45f);
				break;
			case PlayerFightLogic.PlayerAttackTypes.rightToDown:
				transform.eulerAngles = new Vector3(0f,0f,135f);
				break;
		}
	}
	
	void OnEnable()
	{
		uiTimeSource = UIManager.Instance.UITimeSource;
		// Rewinding and sampling before Play puts the first frame in place at once; the start time
		// is then stamped from the UI clock.
		arrowAnim["ArrowSwipeEffect"].time = 0f;
		arrowAnim.Sample();
		
		if(uiTimeSource != null)
		{
			animStartTime = uiTimeSource.TotalTime;
		}
		arrowAnim.Play("ArrowSwipeEffect");
	}

	void Update()
	{
		arrowAnim["ArrowSwipeEffect"].time = uiTimeSource.TotalTime - animStartTime;
		
		// Once elapsed UI time passes the clip length, the clip is rewound and the start time
		// reset, so the effect repeats for as long as the arrow is enabled.
		if(uiTimeSource.TotalTime - animStartTime > arrowAnim["ArrowSwipeEffect"].length)
		{
			arrowAnim["ArrowSwipeEffect"].time = 0f;
			arrowAnim.Sample();
			animStartTime = uiTimeSource.TotalTime;
			arrowAnim.Play("ArrowSwipeEffect");
		}
	}
}
