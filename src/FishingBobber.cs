/*
 * Moves a fishing bobber on the water around the position it had when enabled. At short random
 * intervals it asks the fishing HUD which way the fish pulls and picks a new target: a small slow
 * drift when idle, or a larger, fast move to one side with an occasional splash while pulled.
 * Retrieve freezes movement and plays a jump animation until Reset puts the bobber back at its
 * start.
 */
using UnityEngine;

public class FishingBobber : MonoBehaviour {

    private Animation m_pAnim = null;
    private Vector3 m_kStartPos;
    private Vector3 m_kGotoPos;
    private float m_fTimer;
    private float m_fNextActionTime;
    private float m_fSpeedFactor = 0;
    /// <summary>
    /// RETRIEVED stops all movement in Update; the other values come from the HUD in NextPos.
    /// </summary>
    private UIFishingHUD.FishMarkerDirection m_eDir = UIFishingHUD.FishMarkerDirection.NONE;

    void Awake()
    {
        m_pAnim = GetComponent<Animation>();
    }

    void OnEnable()
    {
        m_kStartPos = transform.position;

        NextPos();
    }

    public void Reset()
    {
        m_eDir = UIFishingHUD.FishMarkerDirection.NONE;
        transform.position = m_kStartPos;
        m_pAnim.Rewind();
    }

	// Update is called once per frame
	void Update () {

        if (m_eDir == UIFishingHUD.FishMarkerDirection.RETRIEVED)
            return;

        // Timer and interval both start at 0, so the first new target is picked as soon as the
        // time passes 0. After that, an idle bobber waits 0.4–0.8 s between targets and a pulled
        // one 0.2–0.4 s.
        if (TimeManager.time - m_fTimer > m_fNextActionTime)
        {
            if (m_fSpeedFactor == 1)
                m_fNextActionTime = UnityEngine.Random.Range(0.4f, 0.8f);
            else
                m_fNextActionTime = UnityEngine.Random.Range(0.2f, 0.4f);

            m_fTimer = TimeManager.time;
            NextPos();
        }

        // Example: with a frame time of 0.02 s, a pulled bobber covers 0.02 × 0.06 × 35 = 0.042 of
        // the remaining distance each frame, and an idle one 0.0012.
        if (transform.position != m_kGotoPos)
        {
            // Eases toward the target. While a fish pulls, a speed factor of 35 makes this 35 times
            // faster than the idle drift; before the first NextPos, a factor of 0 keeps it still.
            transform.position = Vector3.Lerp(transform.position, m_kGotoPos, TimeManager.deltaTime * 0.06f * m_fSpeedFactor);
        }
        
	}

    void NextPos()
    {
        // With no current fishing spot, nothing changes and the bobber keeps easing toward its
        // last target.
        if (WorldGame.Instance.CurrentFishingSpot == null)
            return;

        m_eDir = WorldGame.Instance.FishingHUD.GetFishDir();

        if (m_eDir == UIFishingHUD.FishMarkerDirection.NONE)
        {
            m_fSpeedFactor = 1;

            // The idle target lies up to 0.6 units from the start on x and z, with height
            // unchanged. LEFT and RIGHT use up to 1.6 units toward negative or positive x and z.
            m_kGotoPos = new Vector3(m_kStartPos.x + UnityEngine.Random.Range(-0.6f, 0.6f), m_kStartPos.y, m_kStartPos.z + UnityEngine.Random.Range(-0.6f, 0.6f));
        }
        else if (m_eDir == UIFishingHUD.FishMarkerDirection.LEFT)
        {
            WaterSplash();
            m_fSpeedFactor = 35;
            m_kGotoPos = new Vector3(m_kStartPos.x + UnityEngine.Random.Range(-1.6f, 0), m_kStartPos.y, m_kStartPos.z + UnityEngine.Random.Range(-1.6f, 0.0f));
        }
        else if (m_eDir == UIFishingHUD.FishMarkerDirection.RIGHT)
        {
            WaterSplash();
            m_fSpeedFactor = 35;
            m_kGotoPos = new Vector3(m_kStartPos.x + UnityEngine.Random.Range(0, 1.6f), m_kStartPos.y, m_kStartPos.z + UnityEngine.Random.Range(0, 1.6f));
        }
    }

    public void Retrieve()
    {
        m_eDir = UIFishingHUD.FishMarkerDirection.RETRIEVED;
        m_pAnim.Play("BobberJump@");
    }

    void WaterSplash()
    {
		// The integer Range excludes 4, so about one pick in four makes a splash. It gets a random
		// scale on each axis, and its sound is delayed 0.45–0.9 s.
		if ( 0 != UnityEngine.Random.Range(0, 4) )
		{
			return;
		}

		Vector3 scale = new Vector3(UnityEngine.Random.Range(0.2f, 1.0f), UnityEngine.Random.Range(0.2f, 1.0f), UnityEngine.Random.Range(0.2f, 1.0f));
		float delay = UnityEngine.Random.Range(0.45f, 0.9f);

		GameAudioManager.Instance.PlaySoundRange("water_splash", 8, delay);

		EffectsManager.Instance.AddWaterSplash(transform.position).transform.localScale = scale;
    }
}
