/*
 * Handles an idle beetle that flies off when tapped, pays out a gem or gold plus experience, and
 * then is either destroyed or respawned at its start pose. Start fixes a random flight speed and
 * the start pose, then Revive resets the beetle. OnTap calls Escape only once, which sets Tapped
 * and a flight target, and Update moves the beetle toward it. Six seconds after the tap, Update
 * either destroys the object or hands GameManager a coroutine that hides the beetle for a random
 * delay and then revives it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Beatle : MonoBehaviour 
{
	public static float CULL_DISTANCE = 60.0f;

	public Animator Anim;
	public GameObject GFXModel;
	
	[HideInInspector]
	public float Speed;
	public GameObject KillEffectPrefab;
	public bool Wander = false;
	
	public float RespawnTime = 0.0f;
	[System.NonSerialized]
	public bool Respawning = false;
	
	private Vector3 m_kGotoPos;
	private Vector3 m_kStartPos;
	private Quaternion m_kStartRot;
	private Quaternion m_kRotToReach;
	private float m_fTappedTime;
	
	private float m_fCullTimer = 0.0f;
	
	[HideInInspector]
	public bool Tapped = false;

	// Use this for initialization
	
	
	void Start () 
	{
		// Each beetle gets its own flight speed of 2.65 to 3.2 units per second.
		Speed = UnityEngine.Random.Range(2.65f, 3.2f);
		m_kStartPos = gameObject.transform.position;
		m_kStartRot = gameObject.transform.rotation;
		Revive();
	}
	
	void Revive()
	{
		gameObject.transform.position = m_kStartPos;
		gameObject.transform.rotation = m_kStartRot;
		m_kGotoPos = m_kStartPos;
		Anim.Play("Beatle_Stay", 0, UnityEngine.Random.Range(0.0f,1.0f));
		
		Tapped = false;
		// Setting the flight target to the start position keeps a revived beetle still until it is
		// tapped again.
		m_fTappedTime = -1.0f;
	}
	
	void OnTap()
	{
		// Ignores repeat taps, so the rewards are paid only once per flight.
		if (Tapped)
			return;
		
		Escape();
	}
	
	void Escape()
	{
		GameAudioManager.Instance.PlaySound("fire_wham", 0.5f);
		GameAudioManager.Instance.PlaySound("beetle", 0.6f);
		AchievementsManager.Instance.AddStep ( "ScareBeetles", 1 );
		QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.ScareBeetles);
		Tapped = true;
		// The flight target is 3 units ahead and 10 units up from where the tap happened.
		m_kGotoPos = gameObject.transform.position + transform.forward*3.0f + Vector3.up*10.0f;
		m_fTappedTime = TimeManager.time;
		
		if (KillEffectPrefab != null)
		{
			GameObject pEffect = (GameObject)Instantiate (KillEffectPrefab, gameObject.transform.position, Quaternion.identity);
			Destroy (pEffect, 3.0f);
		}
		
		Anim.Play ("Beatle_Fly");
		
		int gemChanceRatio = (int)BeastQuestDataLoader.Instance.GetConfigValue("Gem_Finding_Probability_Tapping");
	
		// The int Range excludes its upper bound, so with a ratio of 20 a roll of 1 comes up one
		// time in 20. A ratio of 1 or less always rolls 0, so no gem can be given.
		int iRoll = UnityEngine.Random.Range(0, gemChanceRatio);
		bool awardGem = iRoll == 1 && GameData.CheckCanWinBigMold();
		if( awardGem )
		{
			//gem
			EffectsManager.Instance.AddGemCoin(gameObject.transform.position, 1, 0.5f);
			EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.008f, 0.11f, 0.0f, 0.0f);
			//sound
			GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
			//diamond achievement
			AchievementsManager.Instance.AddStep ( "TapTapGem", 1 );
			GameData.AddGems ( 1, true );
		}
		else
		{
			//money rocks
			GameAudioManager.Instance.PlaySound("World/money_rocks", 0.5f);
			EffectsManager.Instance.AddCoin(gameObject.transform.position, 1, 0.3f);
			// Gold is 2 or 3 before the multiplier, and the experience below is 3, 4 or 5.
			int reward = UnityEngine.Random.Range(2,4);
			reward = GameData.ApplyCoinsMultiplier(reward);
			GameData.AddGold(reward, true, true);	
		}
		
		GameData.AddExp(UnityEngine.Random.Range(3,6));
	}
	
	void RotateTowardsTarget()
	{
		
		Vector3 vDir = gameObject.transform.position - m_kGotoPos;
		if (vDir.magnitude > 0.0f)
		{
			m_kRotToReach = Quaternion.LookRotation(vDir);
		}
		
		gameObject.transform.rotation = Quaternion.Slerp (gameObject.transform.rotation, m_kRotToReach, TimeManager.deltaTime * 4.0f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Skips culling and movement while a respawn is waiting.
		if( Respawning)
		{
			return;
		}
		
		WorldGame.HandleCulling (rigidbody, GFXModel, CULL_DISTANCE, ref m_fCullTimer, 1.5f);
		
		if (Tapped)
		{
			if (gameObject.transform.position != m_kGotoPos)
			{
				gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, m_kGotoPos, TimeManager.deltaTime * Speed);
				RotateTowardsTarget();
			}
			
			// Runs on the first frame after 6 seconds. Respawn deactivates the object at once, so
			// it is not called again.
			if (TimeManager.time - m_fTappedTime > 6.0f)
			{
				if(RespawnTime > 0.0f)
				{
					Respawn();
				}
				else
				{
					Destroy ( gameObject );
				}
			}
		}
	}
	
	void Respawn()
	{
		// The coroutine runs on GameManager because the beetle deactivates itself inside it, and
		// an inactive object cannot run its own coroutines.
		GameManager.Instance.StartCoroutine(RespawnTask());
	}
	
	IEnumerator RespawnTask()
	{
		gameObject.SetActive( false );
		Respawning = true;
		
		// For example, RespawnTime = 10 gives a wait of 5 to 10 seconds.
		float fTimeToWait = UnityEngine.Random.Range(RespawnTime/2.0f, RespawnTime);
		
		yield return new WaitForSeconds(fTimeToWait);
		
		gameObject.SetActive( true );
		Revive();
		Respawning = false;
	}
}
