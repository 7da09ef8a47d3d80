/*
 * Flying enemy that hovers around its spawn pose and dies when it receives OnHit. Start saves the
 * pose and calls Revive, which makes the body kinematic so Update can wander it by setting its
 * position directly. Die grants achievement, quest and random gold rewards, destroys the object
 * and tells its spawner, which is assigned through SetSpawner.
 */
using UnityEngine;

public class Mosquito : MonoBehaviour
{
    public Animator Anim;
    public LayerMask GroundLayer;
    
    public GameObject KillEffectPrefab;
    public GameObject FallEffectPrefab;

    public bool Wander;
    public float WanderSpeed;
    public float WanderFrequency;
    public float WanderRadius;
    public float RotationSpeed;

    [HideInInspector]public bool Dead = false;
    [HideInInspector]public bool Falling = false;
    [HideInInspector]public bool Fallen = false;

    public bool GiveGoldReward = true;

    private Vector3 m_kWanderPos;
    private Vector3 m_kStartPos;
    private Quaternion m_kStartRot;
    private Quaternion m_kRotToReach;

    private float m_fFallTimer = 0f;
    private float m_fWanderTimer;
    private float m_fNextWander;
    private EnemySpawner m_pCurrentEnemySpawner = null;

    void Start()
    {
        m_kStartPos = rigidbody.position;
        m_kStartRot = rigidbody.rotation;

        Revive();
    }

    void OnHit()
    {
        Die();
    }

    void Revive()
    {
        rigidbody.position = m_kStartPos;
        rigidbody.rotation = m_kStartRot;
        // A random start point in the stay clip keeps several mosquitoes out of step.
        Anim.Play("stay", 0, Random.Range(0f, 1f));
        Dead = false;
        Falling = false;
        Fallen = false;

        rigidbody.useGravity = false;
        rigidbody.isKinematic = true;

        m_fWanderTimer = TimeManager.time;
        // The first wander target is picked 1 second after reviving.
        m_fNextWander = 1f;
        m_kWanderPos = m_kStartPos;
    }

    void Die()
    {
        AchievementsManager.Instance.AddStep("KillMosquitos",1);

        GameAudioManager.Instance.PlaySoundWithPitch("mosquito_death", 1f, Random.Range(0.4f, 1.3f));
        GameAudioManager.Instance.PlaySoundRange("mosquito_die", 2);
        // Kills made in a bow challenge do not count as quest kills.
        if (!GetComponent<ArrowTarget>().UsedInBowChallenge)
        {
            QuestManager.Instance.Notify("KilledEnemy", Character.ID.Mosquito);
        }

        if (KillEffectPrefab != null)
        {
            // The kill effect removes itself after 3 seconds.
            Destroy(Instantiate(KillEffectPrefab, rigidbody.position, Quaternion.identity) as GameObject, 3f);
        }

        Dead = true;

        if (GiveGoldReward)
        {
            // Two in three kills pay gold: 1 or 2 (integer range, max exclusive), doubled with a
            // second coin on a 1-in-4 roll, then the coin multiplier; for example 2 doubled gives
            // 4 before the multiplier.
            if (Random.Range(0, 3) > 0)
            {
                GameAudioManager.Instance.PlaySound("World/money_rocks", 0.5f);
                EffectsManager.Instance.AddCoin(gameObject.transform.position, 1, 0.3f);
                int goldReward = Random.Range(1, 3);
                if(Random.Range(0,4)==0)
                {
                    EffectsManager.Instance.AddCoin(gameObject.transform.position+new Vector3(0,0.25f,0), 1, 0.3f);
                    goldReward *= 2;
                }
                goldReward = GameData.ApplyCoinsMultiplier(goldReward);
                GameData.AddGold(goldReward);
            }
        }
        // Destroy takes effect at the end of the frame, so the spawner still receives a live
        // object.
        Destroy(gameObject);

        if (m_pCurrentEnemySpawner != null)
        {
            m_pCurrentEnemySpawner.EnemyDied(gameObject);
        }
    }

    void SetSpawner(EnemySpawner pSpawner)
    {
        m_pCurrentEnemySpawner = pSpawner;
        // Bow challenge spawns give no gold.
        if (pSpawner.UsedInBowChallenge)
        {
            GiveGoldReward = false;
        }
    }

    void RotateTowardsTarget()
    {
        // Faces along the direction from the wander target to the body, keeping only the y and w
        // of the look rotation; at the target the last rotation is kept.
        Vector3 fromTargetDir = rigidbody.position - m_kWanderPos;
        if (fromTargetDir.magnitude > 0f)
        {
            m_kRotToReach = Quaternion.LookRotation(fromTargetDir);
        }
        rigidbody.rotation = Quaternion.Slerp(rigidbody.rotation, new Quaternion(0f, m_kRotToReach.y, 0f, m_kRotToReach.w), TimeManager.deltaTime * RotationSpeed);
    }

    void Update()
    {
        if (Wander && !Falling && !Dead)
        {
            // Every WanderFrequency to 1.5 times that seconds a new target is drawn inside a cube
            // of half-size WanderRadius around the start position.
            if (TimeManager.time - m_fWanderTimer > m_fNextWander)
            {
                m_fWanderTimer = TimeManager.time;
                m_fNextWander = Random.Range(WanderFrequency, WanderFrequency * 1.5f);
                m_kWanderPos = m_kStartPos + new Vector3(Random.Range(-WanderRadius, WanderRadius), Random.Range(-WanderRadius, WanderRadius), Random.Range(-WanderRadius, WanderRadius));
            }
            if (rigidbody.position != m_kWanderPos)
            {
                rigidbody.position = Vector3.MoveTowards(rigidbody.position, m_kWanderPos, TimeManager.deltaTime * WanderSpeed);
                RotateTowardsTarget();
            }
        }
    }
}
