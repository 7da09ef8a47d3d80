/*
 * Drives an ambient critter that idles, runs to random spots around its placement point and flees
 * from the player, using a state machine registered in Awake and ticked from Update. Update first
 * handles hiding beyond a distance limit and the timed respawn, then ticks the machine, triggers
 * ESCAPE when the player comes within 2 units, and periodically starts a RUN. The enter and exec
 * callbacks set the animation, the target m_kNextPos and the movable and m_bUpdatePhy flags, which
 * FixedUpdate reads to move the rigidbody. A finished escape plays effects, hides the model and
 * sets respawnTime, and OnTap is a second way into ESCAPE.
 */
using UnityEngine;
using DALTETEC.Core;

public class Critter : MonoBehaviour
{
    public GameObject CustomMold;
    public float SPEED;
    public GameObject gfxMdl;
    public bool StayOnEscape;
    public float EscapeDelay;
    public bool AddPuff;
    public bool AddMold = true;
    
    public string escapeSound;
    public float escapeSoundDelay;
    public float escapeSoundVolume = 1.0f;

    public string runSound;
    public bool isRunSound3D;
    public float runSoundDelay;
    public float runSoundVolume = 1.0f;
	
    public string moldSound;
    public float moldSoundDelay;
    public float moldSoundVolume = 1.0f;
    
    /// <summary>
    /// Seconds range for the random wait between RUN actions, drawn in Update.
    /// </summary>
    public float nextActionTimeMin = 3f;
    public float nextActionTimeMax = 8f;
    /// <summary>
    /// Distance range for RunEnter targets; a value of zero or below, such as the default -1,
    /// selects GetRandomPos around the anchor instead of GetRandomPosWithMinDist.
    /// </summary>
    public float nextPosDistMin = -1f;
    public float nextPosDistMax = -1f;
    /// <summary>
    /// When true, run and escape clips are not cross-faded on enter, and movement waits until
    /// RunExec or EscapeExec plays the clip; a run then also ends after one full play of the clip.
    /// </summary>
    public bool runNoLoop = false;
    /// <summary>
    /// Gate read by FixedUpdate, set by the state callbacks and cleared when a run finishes.
    /// </summary>
    private bool movable = false;
    /// <summary>
    /// Limits the proximity escape in Update to IDLE; a tap during RUN is deferred through
    /// haveToEscape.
    /// </summary>
    public bool escapeJustOnIdle;
    /// <summary>
    /// Set by OnTap while running under escapeJustOnIdle; RunExec turns it into ESCAPE when the run
    /// ends, and EscapeEnter clears it.
    /// </summary>
    private bool haveToEscape = false;


    public enum States
    {
        IDLE = 0,
        WALK,
        RUN,
        ESCAPE,
    }
    private Animator m_pAnimator;
    /// <summary>
    /// Time the last RUN was started, compared with m_fNextActionTimeout in Update.
    /// </summary>
    private float m_fActionTimer;
    /// <summary>
    /// Time the current state was entered; -1 marks that the delayed animation step in the exec
    /// callback has already run.
    /// </summary>
    private float m_fAnimTimer;
    private float m_fNextActionTimeout;
    private float m_fAlpha;
	private Vector3	m_kNextPos;
    private Vector3 m_kFixedPos; // in case we are placed above the floor, we want to move relative to the floor

    /// <summary>
    /// Seconds a critter stays hidden after escaping before OnRespawn.
    /// </summary>
    private static float RESPAWN_DELAY = 180.0f;
    /// <summary>
    /// Squared distance, so 70 units, compared against sqrMagnitude to avoid a square root.
    /// </summary>
    private static float DISAPPEAR_DISTANCE = 70.0f*70.0f;

    private FSMObject<WorldPlayer, States> fsm;

    private bool m_bDisappearing = false;

    /// <summary>
    /// Enables FixedUpdate movement; false in IDLE, true from RUN and ESCAPE entry.
    /// </summary>
    private bool m_bUpdatePhy = false;
    private SkinnedMeshRenderer m_pRenderer;

    // Used to check when run is finished
    private int runHash;

    public States State
    {
        get { return fsm.State; }
        set { fsm.State = value; }
    }

    /// <summary>
    /// Time at which a hidden, escaped critter reappears; -1 means the critter is active and Update
    /// takes its normal branch.
    /// </summary>
    private float respawnTime = -1;



    void Awake()
    {
        // Compared with nameHash in RunExec to tell when the animator is in the run state.
        runHash = Animator.StringToHash("Base Layer.run");

        m_kFixedPos = transform.position;

        m_pRenderer = GetComponentInChildren<SkinnedMeshRenderer>();

        m_pAnimator = GetComponentInChildren<Animator>();
        m_fActionTimer = TimeManager.Instance.MasterSource.TotalTime;
        // Integer overload with exclusive max, so the first run comes after 0 or 1 seconds rather
        // than the min/max range.
        m_fNextActionTimeout = Random.Range(0,2);
        // The time source supplies the fTime passed to each callback; every state registers
        // VoidFun as its exit callback.
        fsm.timeSource = TimeManager.Instance.MasterSource;

        fsm.AddState(States.IDLE, IdleEnter, IdleExec, VoidFun);
        fsm.AddState(States.RUN, RunEnter, RunExec, VoidFun);
        fsm.AddState(States.ESCAPE, EscapeEnter, EscapeExec, VoidFun);


        fsm.State = States.IDLE;


    }

    void Update()
    {
		float time = TimeManager.Instance.MasterSource.TotalTime;
        // While respawnTime is set the critter is hidden after an escape and the state machine is
        // not ticked until that time passes.
        if (respawnTime>0)
        {
            if (time>respawnTime)
            {
                OnRespawn();
            }
        }
        else
        {
            // Far from the player the model is hidden and the body made kinematic, and the early
            // return skips the state machine; coming back into range restores both.
            float sqDist = (WorldGame.Instance.PlayerTransform.position - rigidbody.position).sqrMagnitude;
            if (sqDist> DISAPPEAR_DISTANCE)
            {
                if (gfxMdl.activeSelf)
                {
                    gfxMdl.SetActive(false);
					rigidbody.isKinematic = true;
                }
                return;
            }
			else if (!gfxMdl.activeSelf)
			{
				gfxMdl.SetActive(true);
				rigidbody.isKinematic = false;
			}
            // Once in ESCAPE the state runs to its end without the proximity or timer checks
            // below.
            fsm.Update();

            if (State == States.ESCAPE)
            {
                return;
            }


            // Check if we have to escape
            if (sqDist < 2f*2f)
            {
                // Squared distance 4 means within 2 units; with escapeJustOnIdle the player can
                // only startle an idle critter, otherwise any state.
                if (!escapeJustOnIdle || (escapeJustOnIdle && State == States.IDLE))
                {
                    State = States.ESCAPE;
                    return;
                }
            }


            // Every m_fNextActionTimeout seconds a new RUN starts and the next wait is drawn, 3 to
            // 8 seconds with the defaults.
            if ((time - m_fActionTimer) > m_fNextActionTimeout)
            {
                m_fActionTimer = time;
                m_fNextActionTimeout = Random.Range(nextActionTimeMin,nextActionTimeMax);
		        State = States.RUN;
            }
        }
    }

    /// <summary>
    /// A re-enabled critter restarts idle with a visible, non-kinematic body; the time source is
    /// reassigned if it was not set.
    /// </summary>
    void OnEnable()
    {
        haveToEscape = false;
        m_bDisappearing = false;
        gfxMdl.SetActive(true);
        rigidbody.isKinematic = false;
        State = States.IDLE;
        
        if (fsm.timeSource == null)
        {
            fsm.timeSource = TimeManager.Instance.MasterSource;
        }
    }

    /// <summary>
    /// Resetting respawnTime to -1 returns Update to its normal branch, and the collect effect
    /// marks the reappearance.
    /// </summary>
    void OnRespawn()
    {
        gfxMdl.SetActive(true);
        rigidbody.isKinematic = false;
        State = States.IDLE;
        respawnTime = -1;
        EffectsManager.Instance.AddCollectEffect(rigidbody.position);
    }
    

    void VoidFun(WorldPlayer pSelf, float fTime){}

    /// <summary>
    /// Stamps the entry time for IdleExec and stops FixedUpdate movement; the cross-fade is longer
    /// for runNoLoop critters.
    /// </summary>
    void IdleEnter(WorldPlayer pSelf, float fTime)
    {
        m_fAnimTimer = fTime;
        if (runNoLoop)
        {
			m_pAnimator.CrossFade("stay", 0.4f);
        }
        else
        {
			m_pAnimator.CrossFade("stay", 0.2f);
        }
        m_bUpdatePhy = false;
    }

    void IdleExec(WorldPlayer pSelf, float fTime)
    {
        // For looping critters, 0.3 seconds after entering, the stay clip is played directly once,
        // then the timer is set to -1 so it does not repeat.
        if ((!runNoLoop) && (m_fAnimTimer > 0f) && ((fTime - m_fAnimTimer) > 0.3f))
        {
            m_pAnimator.Play("stay");
            m_fAnimTimer = -1f;
        }
    }

    void UpdateRotation()
    {
		// A normalized vector has squared length 1, or 0 when already at the target, so this skips
		// rotation only when there is no direction.
		Vector3 toTarget = (m_kNextPos - rigidbody.position).normalized;
		if (toTarget.sqrMagnitude > 0.1f)
		{
            Quaternion toPlayerQuat = Quaternion.LookRotation(toTarget);
			
			// We just want to rotate on Y
            Quaternion newRotationQ = new Quaternion(rigidbody.rotation.x, toPlayerQuat.y, rigidbody.rotation.z, toPlayerQuat.w);
			// Blends by DeltaTime*6 per physics step, so the turn eases in over several steps.
			if (rigidbody.rotation != newRotationQ)
			{
				rigidbody.rotation = Quaternion.Lerp(rigidbody.rotation, newRotationQ, TimeManager.Instance.MasterSource.DeltaTime*6f);
			}
		}
	}
	
	/// <summary>
	/// Offsets the start point by a random forward-or-back and a random right-or-left amount, each
	/// between fMin and fMax along the critter's current axes; with the defaults the point lands
	/// about 2.1 to 4.9 units away in one of four diagonal quadrants.
	/// </summary>
	Vector3	GetRandomPos(Vector3 kStartPos, float fMin = 1.5f, float fMax = 3.5f)
	{
		Vector3 newPos = kStartPos;
		if (Random.Range(0,2) == 0)
			newPos += transform.forward*Random.Range(fMin,fMax);
		else
			newPos += -transform.forward*Random.Range(fMin,fMax);
		if (Random.Range(0,2) == 0)
			newPos += transform.right*Random.Range(fMin,fMax);
		else
			newPos += -transform.right*Random.Range(fMin,fMax);
		
		return newPos;
	}

    Vector3 GetRandomPosWithMinDist(Vector3 kStartPos, Vector3 kActualPos, float fMin = 1.5f, float fMax = 3.5f)
    {
        float dist2start = (kStartPos - kActualPos).sqrMagnitude;
        // Within 1 unit of the anchor the plain random point is used.
        if (dist2start<1f)
        {
            return GetRandomPos(kStartPos,fMin,fMax);
        }
        else
        {
            // Otherwise the critter steps fMin..fMax from where it is toward a random point around
            // the anchor, which tends to pull it back toward its placement.
            Vector3 vRandomPos = GetRandomPos(kStartPos,1.5f,3.5f);
            Vector3 randomDir = (vRandomPos-kActualPos).normalized;
            return kActualPos + (randomDir * Random.Range(fMin,fMax));
        }
    }

    /// <summary>
    /// Points away from the player, bends sideways by up to 1.25 times a horizontal perpendicular
    /// and renormalizes; at 1.25 the direction turns by about 51 degrees. The result lies
    /// fMin..fMax from kStartPos.
    /// </summary>
    Vector3	GetEscapePos(Vector3 kStartPos, float fMin = 1.5f, float fMax = 3.5f)
	{
        Vector3 escapeDir = rigidbody.position - WorldGame.Instance.PlayerTransform.position;
		escapeDir.Normalize();

		Vector3 orthogonalDir = Vector3.Cross(escapeDir, Vector3.up);

        escapeDir += Random.Range(-1.25f, 1.25f) * orthogonalDir;
        escapeDir.Normalize();

        Vector3 newPos = kStartPos;
        newPos += escapeDir * Random.Range(fMin, fMax);

        return newPos;
    }

    void RunEnter(WorldPlayer pSelf, float fTime)
    {
        // Faster playback when m_bDisappearing is set.
        m_pAnimator.speed = m_bDisappearing ? 1.6f : 1.25f;
        if (!runNoLoop)
        {
            m_pAnimator.CrossFade("run", 0.1f);
        }

        m_fAnimTimer = fTime;
        
        // Targets are always picked relative to m_kFixedPos, the placement position stored in
        // Awake.
        if (nextPosDistMin>0f)
        {
            m_kNextPos = GetRandomPosWithMinDist(m_kFixedPos, rigidbody.position, nextPosDistMin,nextPosDistMax);
        }
        else
        {
		    m_kNextPos = GetRandomPos(m_kFixedPos);
        }
		m_bUpdatePhy = true;

        // Looping critters move at once; runNoLoop critters wait for RunExec to play the clip.
        movable = !runNoLoop;

        // 3D run sounds go through SendMessage to a receiver on this object such as FireToadSound,
        // which handles the delay itself; otherwise a delayed 2D sound plays.
        if (runSound != string.Empty)
        {
            if (isRunSound3D)
            {
                gameObject.SendMessage("Run3DSound", runSoundDelay, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                GameAudioManager.Instance.PlaySoundDelayed(runSound, runSoundVolume, runSoundDelay);
            }
        }
    }

    void RunExec(WorldPlayer pSelf, float fTime)
    {
        bool finishedRunning = false;
        float sqDist = (m_kNextPos - rigidbody.position).sqrMagnitude;
        // Squared threshold 5, so a run counts as done within about 2.24 units of the target.
        if (sqDist <= 5f)
        {
            finishedRunning = true;
        }

        // Non-looping runs also end once the run state reaches normalizedTime 1.
        if (runNoLoop)
        {
            if (m_pAnimator.GetCurrentAnimatorStateInfo(0).nameHash == runHash)
            {
                if (m_pAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                {
                    finishedRunning = true;
                }
            }
        }

        if (finishedRunning)
        {
            movable = false;
            if (haveToEscape)
            {
                // Player interacted when we were running.. we have to escape!
                State = States.ESCAPE;
            }
            else
            {
                // Go back to IDLE
                State = States.IDLE;
            }
        }
        else if ((m_fAnimTimer>0)&&((fTime - m_fAnimTimer)>0.2f))
        {
            // 0.2 seconds into the run the clip is played directly and movement enabled, once,
            // since the timer is then set to -1.
            m_pAnimator.Play("run");
            m_fAnimTimer = -1;
            movable = true;
        }
    }

    void EscapeEnter(WorldPlayer pSelf, float fTime)
    {
        // Clears a deferred tap so it cannot trigger another escape.
        haveToEscape = false;

        if (!runNoLoop)
        {
            m_pAnimator.CrossFade("escape", 0.1f);
        }
        
        m_fAnimTimer = fTime;
        // StayOnEscape critters sink 0.45 units in place; others flee 2.75 to 5 units from their
        // current position.
        if (StayOnEscape)
        {
            m_kNextPos = rigidbody.position + Vector3.down*0.45f;
        }
        else
        {
            m_kNextPos = GetEscapePos(rigidbody.position, 2.75f,5.0f);
        }
        m_bUpdatePhy = true;

        if (escapeSound != string.Empty)
        {
            GameAudioManager.Instance.PlaySoundDelayed(escapeSound,escapeSoundVolume,escapeSoundDelay);
        }
		movable = !runNoLoop;
    }

    void EscapeExec(WorldPlayer pSelf, float fTime)
    {
        // While the timer is still set and 0.1 seconds have passed, the escape clip plays at 1.8x
        // speed and movement is enabled.
        if ((m_fAnimTimer > 0)&&((fTime - m_fAnimTimer)>0.1f))
        {
            m_pAnimator.speed = 1.8f;
            m_pAnimator.Play("escape");
            movable = true;
        }
        // After EscapeDelay seconds the timer is cleared, which stops both blocks, and Escape
        // hides the critter.
        if ((m_fAnimTimer > 0)&&((fTime - m_fAnimTimer)>EscapeDelay))
        {
            m_fAnimTimer = -1f;
            Escape();
            m_pAnimator.speed = 1f;
        }
    }

	void FixedUpdate()
	{
        // Hidden critters are kinematic and idle ones have m_bUpdatePhy cleared, so neither is
        // moved.
        if (rigidbody.isKinematic) return;
        if (!m_bUpdatePhy) return;

        // Escaping critters take the ESCAPE branch, faster and without turning when they stay.
        if (movable && State != States.ESCAPE)
        {
			rigidbody.MovePosition(Vector3.MoveTowards(rigidbody.position, m_kNextPos, SPEED * Time.fixedDeltaTime));
            UpdateRotation();
		}
        else if (State == States.ESCAPE)
        {
            if (movable)
            {
                // Escape moves at 1.5 times SPEED toward m_kNextPos.
                rigidbody.MovePosition(Vector3.MoveTowards(rigidbody.position, m_kNextPos, SPEED * 1.5f * Time.fixedDeltaTime));
                if (!StayOnEscape)
                {
                    UpdateRotation();
                }
            }
        }
    }
	
	/// <summary>
	/// Reports quest and achievement progress chosen by substrings of the object name, spawns
	/// effects just below the body, optionally a mold and its sound, then hides the model and
	/// schedules OnRespawn RESPAWN_DELAY seconds later; the state stays ESCAPE until OnRespawn sets
	/// IDLE.
	/// </summary>
	void Escape()
	{
        if (name.Contains("Rabbit"))
        {
            AchievementsManager.Instance.AddStep("ScareRabbits", 1);
            QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.ScareRabbit);
        }
        else if (name.Contains("FireToad"))
        {
            QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.ScareFireToad);
        }
        // A separate if, so a name can match both this and an earlier branch.
        if (name.Contains("Crab") || name.Contains("Paguro"))
        {
            QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.ScareCrabs);
        }
        if (AddPuff)
        {
            EffectsManager.Instance.AddPuff(rigidbody.position + Vector3.down * 0.165f);
        }
        EffectsManager.Instance.AddCollectEffect(rigidbody.position + Vector3.down * 0.165f);

        if (AddMold)
        {
            Vector3 pos = rigidbody.position + Vector3.down * 0.15f;
            if (CustomMold == null)
            {
                EffectsManager.Instance.AddMold(pos);
            }
            else
            {
                // A custom mold prefab comes from the effect cache and is sent Reset on every use.
                GameObject mold = Effects.AddCachedEffect(pos, CustomMold, 10f); 
                mold.SendMessage("Reset");
            }
        }

        if (moldSound != string.Empty)
        {
            GameAudioManager.Instance.PlaySoundDelayed(moldSound,moldSoundVolume,moldSoundDelay);
        }

        gfxMdl.SetActive(false);
		rigidbody.isKinematic = true;

        // Setting respawnTime switches Update to its waiting branch.
        respawnTime = TimeManager.Instance.MasterSource.TotalTime + RESPAWN_DELAY;
    }

    /// <summary>
    /// Ignored during an escape. Under escapeJustOnIdle a tap while running only sets haveToEscape,
    /// which RunExec acts on when the run ends; any other tap escapes at once.
    /// </summary>
    void OnTap()
    {
        if (m_bDisappearing || State == States.ESCAPE)
        {
            return;
        }

        EffectsManager.Instance.AddCritterTap(transform.position);
        
        if (escapeJustOnIdle && State == States.RUN)
        {
            haveToEscape = true;
        }
        else
        {
            State = States.ESCAPE;
        }
    }
}
