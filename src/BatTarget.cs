/*
 * Drives a target bat that hovers or wanders near its start point and, when hit, dies, pays
 * rewards, falls to the ground and then destroys itself. Start records the start pose and calls
 * Revive, which puts the body into a kinematic, gravity-free hover. Update moves it toward random
 * wander points. Die calls StartFall, which hands the body to physics and picks a landing point on
 * the ground. Update then calls EndFall once the bat reaches that point, or after a timeout. The
 * Dead and Falling flags stop wandering as soon as a death begins.
 */
using System;
using UnityEngine;

public class BatTarget : MonoBehaviour
{
	public Animator Anim;
	public LayerMask GroundLayer;
	public Character.ID BatID;
	
	public bool Wander = false;
	public float WanderSpeed;
	public float WanderFrequency;
	public float WanderRadius;
	public float RotationSpeed;
	public GameObject KillEffectPrefab;
	public GameObject FallEffectPrefab;
	public bool GiveGoldReward = true;
	
	private Vector3 m_kWanderPos;
	private Vector3 m_kStartPos;
	private Quaternion m_kStartRot;
	private Quaternion m_kRotToReach;
	/// <summary>
	/// Holds (999,999,999) whenever no ground point is known, so the arrival test in Update does
	/// not pass and the timeout ends the fall instead.
	/// </summary>
	private Vector3 m_kFallDestination = new Vector3(999,999,999);
	private float m_fFallTimer;
	private float m_fWanderTimer;
	private float m_fNextWander;
	private float m_fFlapTimer;
	private float m_fNextFlap;
	
	/// <summary>
	/// Set by SetSpawner and told about the death in Die.
	/// </summary>
	private EnemySpawner m_pCurrentEnemySpawner;
	
	[HideInInspector]
	public bool Dead = false;
	[HideInInspector]
	public bool Falling = false;
	[HideInInspector]
	public bool Fallen = false;
	
	private SphereCollider m_pNonTriggerCollider;
	
	// Use this for initialization
	void Start () 
	{
		m_kStartPos = rigidbody.position;
		m_kStartRot = rigidbody.rotation;
		
		Revive();
	}
	
	void OnHitWithExplosiveArrow()
	{
		if ( BatID == Character.ID.FlameBat )
			AchievementsManager.Instance.AddStep ( "KillFlameBatsExplosiveArrow", 1 );
	}
	
	void OnHit()
	{
		Die();
	}
	
	void Revive()
	{
		// Turns the solid collider back on, because StartFall turns it off.
		SetNonTriggerColliderActive ( true );
		
		rigidbody.position = m_kStartPos;
		rigidbody.rotation = m_kStartRot;
		Anim.Play("stay", 0, UnityEngine.Random.Range(0.0f,1.0f));
		
		Dead = false;
		Falling = false;
		Fallen = false;
		
		// With the body kinematic and gravity off, the direct position writes made while wandering
		// are not fought by physics.
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		
		// Starts the wander clock now, so the first wander target is picked after 1 second.
		m_fWanderTimer = TimeManager.time;
		m_fNextWander = 1.0f;
	}
	
	void SetNonTriggerColliderActive ( bool bValue )
	{
		// The first call sets every non-trigger sphere collider and caches the last one found;
		// later calls only switch that cached collider.
		if ( m_pNonTriggerCollider != null )
		{
			m_pNonTriggerCollider.enabled = bValue;
		}
		else
		{
			SphereCollider[] akColliders = GetComponents<SphereCollider>();
			
			for ( int i = 0; i < akColliders.Length; i++ )
			{
				if ( !akColliders[i].isTrigger )
				{
					m_pNonTriggerCollider = akColliders[i];
					m_pNonTriggerCollider.enabled = bValue;
				}	
			}
		}
	
	}
	
	// Void fall
	void StartFall()
	{
		Falling = true;
		
		SetNonTriggerColliderActive ( false );
		
		// Find the position on the ground we'll fall on
		m_kFallDestination = new Vector3(999,999,999);
				
		RaycastHit hit;
		// Casts 100 units straight down against GroundLayer only. The landing point keeps the
		// bat's x and z and takes only the ground height.
		if (Physics.Raycast(rigidbody.position, Vector3.down, out hit, 100.0f, GroundLayer))
		{
			m_kFallDestination = new Vector3(rigidbody.position.x, hit.point.y, rigidbody.position.z);
			WorldGame.Instance.AddDebugSphere(m_kFallDestination, 5.0f);
		}
		
		rigidbody.useGravity = true;
		rigidbody.isKinematic = false;
		
		// Add torque
		rigidbody.AddTorque(new Vector3(0.0f, UnityEngine.Random.Range(-8.0f,8.0f), 0.0f),ForceMode.Impulse);
		
		// Start time of the fall, used by Update for the 5-second forced finish.
		m_fFallTimer = TimeManager.time;
	}
	
	void EndFall()
	{
		GameAudioManager.Instance.PlaySound("bat_ground", 0.7f);
		Falling = false;
		Fallen = true;
		rigidbody.useGravity = false;
		rigidbody.isKinematic = true;
		
		if ( FallEffectPrefab != null )
		{
			GameObject pEffect = (GameObject)Instantiate ( FallEffectPrefab, rigidbody.position, Quaternion.identity);
			Destroy ( pEffect, 3.0f );
		}
		
		// The bat is removed after landing; it is not reused.
		Destroy(gameObject);
	}
	
	void Die()
	{
		GameAudioManager.Instance.PlaySoundRange("bat_death", 2, 0.7f);
		AchievementsManager.Instance.AddStep( "KillBats", 1 );
		// Do not count defeated bat when the one in the bow challenge was hit and because of this one in KillEnemiesQuest has to be counted
		if ( !GetComponent<ArrowTarget>().UsedInBowChallenge )
		{
			QuestManager.Instance.Notify("KilledEnemy", BatID);
		}
		
		if ( KillEffectPrefab != null )
		{
			GameObject pEffect = (GameObject)Instantiate ( KillEffectPrefab, rigidbody.position, Quaternion.identity);
			Destroy ( pEffect, 3.0f );
		}
		
		Dead = true;
		Anim.Play ("kill_hit");
		
		StartFall();
		
		// The int Range(0, 3) gives 0, 1 or 2, so gold drops two times in three.
		if (GiveGoldReward && UnityEngine.Random.Range(0, 3) > 0 )
		{
			//money rocks
			GameAudioManager.Instance.PlaySound("World/money_rocks", 0.5f);
			EffectsManager.Instance.AddCoin(gameObject.transform.position, 1, 0.3f);
			
			// The base reward is 1 or 2. One time in four a second coin appears and the reward
			// doubles to 2 or 4 before the coin multiplier is applied.
			int reward = UnityEngine.Random.Range(1,3);
			if (UnityEngine.Random.Range(0, 4) == 0)
			{
				EffectsManager.Instance.AddCoin(gameObject.transform.position + new Vector3(0, 0.25f, 0), 1, 0.3f);
				reward *= 2;
			}
			
			reward = GameData.ApplyCoinsMultiplier(reward);
			GameData.AddGold(reward, true, true);	
		}
		
		if(m_pCurrentEnemySpawner != null)
		{
			m_pCurrentEnemySpawner.EnemyDied(gameObject);
		}
	}
	
	void SetSpawner(EnemySpawner pSpawner)
	{
		m_pCurrentEnemySpawner = pSpawner;
		// Bats from a bow-challenge spawner give no gold.
		if ( pSpawner.UsedInBowChallenge)
			GiveGoldReward = false;
	}
	
	void RotateTowardsTarget()
	{
		// The direction points from the wander target to the bat, and the zero-length check keeps
		// LookRotation from getting a zero vector on arrival.
		Vector3 vDir = rigidbody.position - m_kWanderPos;
		if (vDir.sqrMagnitude > 0.0f)
		{
			m_kRotToReach = Quaternion.LookRotation(vDir);
		}
		
		rigidbody.rotation = Quaternion.Slerp (rigidbody.rotation, new Quaternion(0, m_kRotToReach.y, 0, m_kRotToReach.w), TimeManager.deltaTime * RotationSpeed);
	}
	
	// Update is called once per frame
	void Update () 
	{
		float fTime = TimeManager.time;
	
		if (Falling)
		{
			// 0.16 is 0.4 squared, so the fall ends once the bat is within 0.4 units of the
			// landing point.
			if (Vector3.SqrMagnitude(rigidbody.position - m_kFallDestination) < .16f) // sqr distance
			{
				EndFall();
				return;
			}
			else if (fTime - m_fFallTimer > 0.5f)
			{
				// Ends the fall anyway after 5 seconds, for example when the raycast found no
				// ground.
				if (fTime - m_fFallTimer > 5.0f)
				{
					// Force a fall finish
					EndFall();
				}
			}
			
		}
		
		if (Wander && !Falling && !Dead)
		{
			// Each wing-flap sound is followed by a random gap of 0.4 to 1.75 seconds, and each
			// flap gets a random pitch.
			if ((fTime - m_fFlapTimer) > m_fNextFlap)
			{
				m_fFlapTimer = fTime;
				m_fNextFlap = UnityEngine.Random.Range(0.4f, 1.75f);

				
				if (audio != null)
				{
					audio.pitch = UnityEngine.Random.Range(0.6f, 1.5f);
					GameAudioManager.Instance.Play3DSound(audio);
				}
			}
			
			if ((fTime - m_fWanderTimer) > m_fNextWander)
			{
				m_fWanderTimer = fTime;
				// With WanderFrequency = 2, the next target comes after 2 to 3 seconds. It is a
				// random point in a cube of half-size WanderRadius around the start position.
				m_fNextWander = UnityEngine.Random.Range(WanderFrequency, WanderFrequency * 1.5f);
				
				m_kWanderPos = m_kStartPos + new Vector3(
					UnityEngine.Random.Range(-WanderRadius, WanderRadius),
					UnityEngine.Random.Range(-WanderRadius, WanderRadius),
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
