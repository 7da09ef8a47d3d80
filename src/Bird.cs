/*
 * Plays ambient behaviour for a flying bird each frame. While its model is visible, it plays a 3D
 * bird sound at random intervals through the game audio manager. It also keeps switching at random
 * between glide and wing-flap animations. Start must run first so the animator and timers are set.
 */
using UnityEngine;

public class Bird : MonoBehaviour
{
	public float BirdSoundFrequency;
	private AudioSource m_pAudio;
	private Animator m_pAnimator;
	private float m_fTimer;
	private float m_fTimeout;
	private float m_fSoundTimer;
	private string m_strAnim;
	private bool m_bCrossFading;
	public GameObject gfxMdl;
	static float DISAPPEAR_DISTANCE = 11000.0f;
	protected float nextSoundTime = -1.0f;
	
	// Use this for initialization
	void Start ()
	{
		m_pAnimator = GetComponentInChildren<Animator> ();
		m_fTimer = TimeManager.time;
		m_fSoundTimer = TimeManager.time;
		m_strAnim = "flyGlide";
		
		// The first sound plays 10 to 14 seconds after start, because integer Random.Range never
		// returns 5.
		nextSoundTime = TimeManager.Instance.MasterSource.TotalTime + 10.0f + Random.Range(0,5);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (gfxMdl.activeSelf)//if gfxModel is visible
		{
			var curTime = TimeManager.Instance.MasterSource.TotalTime;
			if (curTime > nextSoundTime && nextSoundTime > 0f)
			{
				nextSoundTime = curTime + BirdSoundFrequency + Random.Range(0,5);
				// The audio source is looked up once, on the first sound.
				if (m_pAudio == null)
				{
					m_pAudio = GetComponentInChildren<AudioSource> ();
				}	
				GameAudioManager.Instance.Play3DSound(m_pAudio);
			}
		}
		
		float useTimer = TimeManager.time - m_fTimer;
		// When the current interval's timeout passes, a new clip is picked on this same frame.
		if (useTimer > m_fTimeout)
		{
			m_bCrossFading = false;	
		}
		if (!m_bCrossFading)
		{
			m_bCrossFading = true;
			// The integer overload gives 2 to 5 seconds.
			m_fTimeout = Random.Range (2, 6);
			m_fTimer = TimeManager.time;
			if (Random.Range (0, 2) == 0)
			{ //flyGlide or flyWings
				m_strAnim = "flyGlide";
			} else
			{
				m_strAnim = "flyWings";
			}
			m_pAnimator.CrossFade (m_strAnim, 0.2f);
		} else if (useTimer > (0.4f))
		{
			m_pAnimator.Play (m_strAnim);
		}
		
	}
}
