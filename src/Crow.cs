/*
 * Scenery bird that flies off when the player's collider enters its trigger, then deactivates and
 * may come back. OnTriggerEnter starts FlyAway, which sets a target above and ahead; Update moves
 * toward it after a short random delay and after 6 seconds disables the object, scheduling
 * ReactivateCrowAfter on WorldGame when RespawnTime is positive. OnEnable returns the bird to its
 * start position in the stay pose.
 */
using UnityEngine;
using System.Collections;

public class Crow : MonoBehaviour
{
    public float RespawnTime;
    public float FlySpeedAdd;
    public GameObject gfxMdl;

    private static float DISAPPEAR_DISTANCE = 70.0f*70.0f;

    private Animator m_pAnimator;
    private bool m_bFlying;
    private Vector3 m_kStartPosition;
    private Vector3 m_kFlyPosition;
    private float m_fFlySpeed;
    private float m_fStartFlyTime;
    private float m_fNextRandomFly;

    private bool canRespawn = true;

    void Awake()
    {
        m_pAnimator = GetComponentInChildren<Animator>();
        m_kStartPosition = transform.position;
        // Per-bird speed of 4 to 10 units per second plus FlySpeedAdd, and a 0.3 to 0.5 second
        // wait before it starts moving.
        m_fFlySpeed = Random.Range(4.0f + FlySpeedAdd, 10.0f + FlySpeedAdd);
        m_fNextRandomFly = Random.Range(0.3f,0.5f);
    }

    void OnEnable()
    {
        m_pAnimator.Play("stay");
        transform.position = m_kStartPosition;
        canRespawn = true;
    }

    void OnTriggerEnter(Collider kCollider)
    {
        if (m_bFlying) return;
        // Only colliders whose object name contains Player scare the bird, and only while it is
        // not already flying.
        if (!kCollider.gameObject.name.Contains("Player")) return;
        canRespawn = false;

        FlyAway();
    }

    void OnTriggerExit(Collider kCollider)
    {
        if (!kCollider.gameObject.name.Contains("Player")) return;
        canRespawn = true;
    }

    void Update()
    {
        float d = (WorldGame.Instance.PlayerTransform.position - transform.position).sqrMagnitude;
        if (d > DISAPPEAR_DISTANCE)
        {
            if (gfxMdl.activeSelf)
            {
                gfxMdl.SetActive(false);
            }
            return;
        }
		else if (!gfxMdl.activeSelf)
		{
			gfxMdl.SetActive(true);
            m_pAnimator.Play("stay");
		}

        if (m_bFlying)
        {
            // The coroutine runs on WorldGame because coroutines on an inactive object stop;
            // RespawnTime of 0 or below leaves the bird disabled, otherwise it returns after
            // RespawnTime to twice that.
            if ((TimeManager.time - m_fStartFlyTime) > 6f)
            {
                if (RespawnTime > 0f)
                {
                    WorldGame.Instance.StartCoroutine(ReactivateCrowAfter(Random.Range(RespawnTime, RespawnTime*2f)));
                }
                gameObject.SetActive(false);
                return;
            }

            if ((TimeManager.time - m_fStartFlyTime) > m_fNextRandomFly)
            {
                transform.position = Vector3.MoveTowards(transform.position, m_kFlyPosition, TimeManager.deltaTime * m_fFlySpeed);
            }
            return;
        }
    }
    
    void FlyAway()
    {
        if (name.Contains("Crow"))
        {
            GameAudioManager.Instance.PlaySound("World/crow_voice", 0.8f);
            GameAudioManager.Instance.PlaySoundRange("World/crow_flight", 2);
            QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.ScareCrow);
        }
        if (name.Contains("Seagull"))
        {
            GameAudioManager.Instance.PlaySound("seagull_single", 0.8f);
            QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.ScareCrabs);
        }

        
        m_fStartFlyTime = TimeManager.time;
        m_bFlying = true;
        m_pAnimator.CrossFade("flyStart", 0.1f);
        // move quickly far away, then disappear
        m_kFlyPosition = transform.position + transform.forward*6.0f;
        // Target is 6 units ahead and 12 units up from where it took off.
        m_kFlyPosition += Vector3.up*12f;
    }

    IEnumerator ReactivateCrowAfter(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        // Clears flying before enabling so OnEnable's reset to the start position holds and the
        // trigger can scare it again.
        m_bFlying = false;
        gameObject.SetActive(true);
    }
}
