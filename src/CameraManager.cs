/*
 * Places the world camera behind and above the player and adds a fading random shake on top.
 * Restore starts a coroutine that moves from the current position to a point Distance behind and
 * Height above the player, looking at the player at each step. StartShake only stores its
 * parameters, and LateUpdate reads them every frame. LateUpdate first takes back the previous
 * frame's offset, so the shake never moves the base position. GetEasingValue turns the TimeManager
 * clock into progress for both.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The world camera: follows behind the player, shakes, and tells whether it takes input.
/// </summary>
public class CameraManager : MonoBehaviour
{
	public enum ShakeTypes
	{
		MoreDown,
		Random
	}

	public enum EasingTypes
	{
		None,
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut
	}

	public static CameraManager Instance = null;

	public bool InputEnabled = true;
	public float Distance = 6.0f;
	public float Height = 3.0f;

	private ShakeTypes m_eShakeType;
	private float m_fShakeAmount;
	private float m_fShakeSideAmount;
	private float m_fShakeForwardAmount;
	private float m_fShakeStart;
	private float m_fShakeDuration;
	private Vector3 m_kShakeOffset;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Puts the camera back behind the player, at once or eased over fTime seconds.
	/// </summary>
	public void Restore(float fTime, bool bImmediate)
	{
		// With bImmediate the duration is 0, so GetEasingValue returns 1 and the camera reaches
		// its target within this call, without waiting a frame.
		StartCoroutine(RestoreTask(bImmediate ? 0.0f : fTime));
	}

	IEnumerator RestoreTask(float fTime)
	{
		Vector3 kFrom = transform.position;
		float fStart = TimeManager.time;
		float t;
		do
		{
			// The target is rebuilt at each step from the player's current transform, while kFrom
			// stays fixed. A player at the origin facing +z, with Distance 6 and Height 3, gives
			// the target (0, 3, -6).
			t = GetEasingValue(EasingTypes.Linear, fStart, fTime);
			Transform pPlayer = WorldGame.Instance.PlayerTransform;
			transform.position = Vector3.Lerp(kFrom, pPlayer.position - pPlayer.forward * Distance + Vector3.up * Height, t);
			transform.LookAt(pPlayer.position);
			if (t < 1.0f)
				yield return null;
		}
		while (t < 1.0f);
	}

	public void StartShake(ShakeTypes eType, float fAmount, float fDuration, float fSideAmount, float fForwardAmount)
	{
		m_eShakeType = eType;
		m_fShakeAmount = fAmount;
		m_fShakeDuration = fDuration;
		m_fShakeSideAmount = fSideAmount;
		m_fShakeForwardAmount = fForwardAmount;
		m_fShakeStart = TimeManager.time;
	}

	void LateUpdate()
	{
		transform.position -= m_kShakeOffset;
		m_kShakeOffset = Vector3.zero;

		// fLeft falls from 1 to 0 over the duration, and Max keeps a zero duration from dividing
		// by zero. Half a second into a 2-second shake gives 0.75 of full strength.
		float fLeft = 1.0f - (TimeManager.time - m_fShakeStart) / Mathf.Max(m_fShakeDuration, 0.0001f);
		if (fLeft <= 0.0f)
			return;

		// MoreDown moves the camera only downward, by 0 to 1; Random uses any point in the unit
		// sphere. The side and forward jitter follow the camera's own axes.
		Vector3 kMain = m_eShakeType == ShakeTypes.MoreDown ? Vector3.down * Random.Range(0.0f, 1.0f) : Random.insideUnitSphere;
		m_kShakeOffset = (kMain * m_fShakeAmount
			+ transform.right * Random.Range(-1.0f, 1.0f) * m_fShakeSideAmount
			+ transform.forward * Random.Range(-1.0f, 1.0f) * m_fShakeForwardAmount) * fLeft;
		transform.position += m_kShakeOffset;
	}

	/// <summary>
	/// Eased progress 0..1 of a move that started at fStartTime on the master clock.
	/// </summary>
	public float GetEasingValue(EasingTypes eType, float fStartTime, float fDuration)
	{
		// A zero or negative duration counts as finished. With start 10, duration 4 and time 11, t
		// is 0.25, so EaseIn gives 0.0625, EaseOut 0.4375 and EaseInOut 0.15625.
		float t = fDuration <= 0.0f ? 1.0f : Mathf.Clamp01((TimeManager.time - fStartTime) / fDuration);
		switch (eType)
		{
		case EasingTypes.EaseIn:
			return t * t;
		case EasingTypes.EaseOut:
			return t * (2.0f - t);
		case EasingTypes.EaseInOut:
			return t * t * (3.0f - 2.0f * t);
		default:
			return t;
		}
	}
}
