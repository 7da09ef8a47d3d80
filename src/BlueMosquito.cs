/*
 * Runs a mosquito that wanders near its start point and, when hit, gives one gem and is removed
 * for good. Start applies the saved persistent status. If that leaves the object inactive, Start
 * destroys it, so a mosquito killed earlier does not come back. Die sets the object inactive and
 * saves that state before destroying it, which keeps the two in step. Wandering uses the same
 * timer and target scheme as the bat, with a flatter vertical range.
 */
using System;
using UnityEngine;

public class BlueMosquito : MonoBehaviour 
{
	public static float CULL_DISTANCE = 120.0f;
	private float m_fCullTimer = 0.0f;

	public Animator Anim;
	public GameObject GFXModel;

	public bool Wander = false;
	public float WanderSpeed;
	public float WanderFrequency;
	public float WanderRadius;
	public float RotationSpeed;
	public GameObject KillEffectPrefab;
	
	private Vector3 m_kWanderPos;
	private Vector3 m_kStartPos;
	private Quaternion m_kStartRot;
	private Quaternion m_kRotToReach;
	private float m_fFallTimer;
	private float m_fWanderTimer;
	private float m_fNextWander;
	
	[HideInInspector]
	public bool Dead = false;
	[HideInInspector]
	public bool Falling = false;
	[HideInInspector]
	public bool Fallen = false;
	
	// Use this for initialization
	void Start () 
	{
		m_kStartPos = rigidbody.position;
		m_kStartRot = rigidbody.rotation;
		
		// Revive runs before the saved status is loaded, so the pose and flags are set even if the
		// object is then destroyed.
		Revive();
		
		GameUtils.LoadPersistentStatus(gameObject);
		
		// Catches a mosquito whose saved status was written inactive by an earlier Die.
		if (!gameObject.activeInHierarchy)
			Destroy(gameObject);
	}
	
	void OnHit()
	{
		Die();
	}
	
	void Revive()
	{
		rigidbody.position = m_kStartPos;
		rigidbody.rotation = m_kStartRot;
		Anim.Play("stay", 0, UnityEngine.Random.Range(0.0f,1.0f));
		
		Dead = false;
		Falling = false;
		Fallen = false;
		
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		
		m_fWanderTimer = TimeManager.time;
		m_fNextWander = 1.0f;
	}
	
	
	void Die()
	{
		GameAudioManager.Instance.PlaySoundWithPitch("mosquito_death", 1.0f, UnityEngine.Random.Range(0.4f, 1.3f));
		AchievementsManager.Instance.AddStep ( "KillBlueMosquitos", 1 );
		QuestManager.Instance.Notify("KilledEnemy", Character.ID.BlueMosquito);
		
		if (KillEffectPrefab != null)
		{
			GameObject pEffect = (GameObject)Instantiate (KillEffectPrefab, rigidbody.position, Quaternion.identity);
			Destroy (pEffect, 3.0f);
		}
		
		Dead = true;

		GameAudioManager.Instance.PlaySound("get_diamond", 0.75f);
		EffectsManager.Instance.AddGemCoin(gameObject.transform.position, 1, 0.3f);
		// Every kill gives exactly one gem, with no random roll.
		GameData.AddGems(1, true);
		
		// Deactivating before saving is what records this mosquito as killed for the check in
		// Start.
		gameObject.SetActive(false);
		GameUtils.SavePersistentStatus(gameObject);
		
		Destroy(gameObject);
	}
	
	void RotateTowardsTarget()
	{
		Vector3 vDir = rigidbody.position - m_kWanderPos;
		if (vDir.magnitude > 0.0f)
		{
			m_kRotToReach = Quaternion.LookRotation(vDir);
		}
		
		rigidbody.rotation = Quaternion.Slerp (rigidbody.rotation, new Quaternion(0, m_kRotToReach.y, 0, m_kRotToReach.w), TimeManager.deltaTime * RotationSpeed);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The cull timer is passed by reference so its value carries over between frames.
		WorldGame.HandleCulling (rigidbody, GFXModel, CULL_DISTANCE, ref m_fCullTimer, 1.5f);
	
		if (Wander && !Falling && !Dead)
		{
			if ((TimeManager.time - m_fWanderTimer) > m_fNextWander)
			{
				m_fWanderTimer = TimeManager.time;
				m_fNextWander = UnityEngine.Random.Range(WanderFrequency, WanderFrequency * 1.5f);
				
				m_kWanderPos = m_kStartPos + new Vector3(
					UnityEngine.Random.Range(-WanderRadius, WanderRadius),
					UnityEngine.Random.Range(-1, 1),
					UnityEngine.Random.Range(-WanderRadius, WanderRadius));
			}
			
			if (rigidbody.position != m_kWanderPos)
			{
				rigidbody.position = Vector3.MoveTowards(rigidbody.position, m_kWanderPos, TimeManager.deltaTime * WanderSpeed);
				RotateTowardsTarget();
			}			
		}
	}
}
