using UnityEngine;

/// <summary>
/// This scripts controls the on screen movement of certain characters for the intro
/// </summary>
public class CharacterScriptedMovement : MonoBehaviour
{
    //The game camera in the level
    protected CameraManager cameraManager;

    //Easing properties for this movement
    protected CameraManager.EasingTypes easingType;
    protected CharacterAnimator characterAnim;
    protected float easingDuration;

    //Transforms for where we start and end up in move
    protected Transform startTransform;
    protected Transform endTransform;

    //The positions and rotations we actually use
    protected Vector3 startPosition;
    protected Vector3 endPosition;
    protected Quaternion startRotation;
    protected Quaternion endRotation;
    protected float easingStartTime = -1f;

    //Where to start the ratation from
    protected float easingStartTimeRotation;
    protected float easingDurationRotation;

    //When we want to start the character rotation
    protected bool rotateFromBeginning;
    protected float rotateAtTime;

    //If this character should idle (sitting on helena) at the end of the scripted move
    protected bool idleAtFinish;
    protected float idleAtFinishTime;
    protected Vector3 startDirection;
    protected bool handleRotation = true;

    //To remeber actions that have been taken
    protected bool idleSent;
    protected bool rotationStarted;

    /// <summary>
    /// Are we currently being moved in the level?
    /// </summary>
    public bool isMoving
    {
        get
        {
            return easingStartTime >= 0f;
        }
    }

    /// <summary>
    /// A message from CharacterMotionController.  The characters position changed, manual getting of position needed.
    /// </summary>
    void OnStopImmediately()
    {
        // Ends any ease in progress so Update stops overwriting the position that was just set
        // elsewhere.
        easingStartTime = -1f;
    }

    /// <summary>
    /// When we are told to do a scripted movement in the level
    /// </summary>
    /// <param name="pWho"></param>
    /// <param name="pWhere"></param>
    public void OnSetScriptedMovement(Transform pWho, Transform pWhere)
    {
        idleSent = false;
        rotationStarted = false;
        pWho.position = pWhere.position;
        pWho.rotation = pWhere.rotation;

        // Look behaviour is switched off so it does not turn the character away from the placed
        // rotation.
        LookPlayer lp = pWho.GetComponentInChildren<LookPlayer>();
        if (lp != null)
        {
            lp.enabled = false;
        }

        pWho.position = pWhere.position;
        pWho.rotation = pWhere.rotation;

        //Reset the position of the sitting character in the scene, if we are Elena.
        if (pWho.GetComponent<Elenna>() != null)
        {
            // Throws if an Elenna has no child named "helena".
            pWho.transform.FindChild("helena").localPosition = Vector3.zero;
            pWho.transform.FindChild("helena").localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

    /// <summary>
    /// Set the scripted movement
    /// </summary>
    /// <param name="targetPos"></param>
    /// <param name="targetRot"></param>
    /// <param name="_easingType"></param>
    /// <param name="_easingDuration"></param>
    /// <param name="_rotateAtBeginning"></param>
    /// <param name="_rotateAtTime"></param>
    /// <param name="_idleAtFinish"></param>
    /// <param name="_idleAtTime"></param>
    public void OnSetScriptedMovement(Vector3 targetPos,
                                      Quaternion targetRot,
                                      CameraManager.EasingTypes _easingType,
                                      float _easingDuration,
                                      bool _rotateAtBeginning,
                                      float _rotateAtTime,
                                      bool _idleAtFinish,
                                      float _idleAtTime,
                                      bool _handleRotation
                                    )
    {
        idleSent = false;
        rotationStarted = false;
        // With no easing the character snaps into place and any move still running is ended, so
        // Update does not pull it back toward the old target.
        if (_easingType == CameraManager.EasingTypes.None)
        {
            transform.position = targetPos;
            transform.rotation = targetRot;
            easingStartTime = -1f;
        }
        else
        {
            //Hold on to easing properties
            easingType = _easingType;
            easingDuration = _easingDuration;

            //Record the time we are starting to ease
            easingStartTime = TimeManager.Instance.MasterSource.TotalTime;

            //Get positions we are moving between
            startPosition = transform.position;
            startRotation = transform.rotation;
            endPosition = targetPos;
            endRotation = targetRot;

            
            rotateFromBeginning = _rotateAtBeginning;
            rotateAtTime = _rotateAtTime;
            idleAtFinish = _idleAtFinish;
            idleAtFinishTime = _idleAtTime;
            handleRotation = _handleRotation;

            // Zero when the target equals the current position, leaving no direction for the
            // checks below or the forward assignment.
            startDirection = (endPosition - startPosition).normalized;
            if (!rotateFromBeginning)
            {
                //If we are really close to looking in the direction we are going, just rotate them from the beginning.
                float angle = Vector3.Angle(transform.forward, startDirection);
                // Within 10 degrees of the travel direction the character rotates over the whole
                // move instead of snapping to face its heading first.
                rotateFromBeginning = angle < 10f;
            }
        }
    }

    #region Awake
    void Awake()
    {
        cameraManager = CameraManager.Instance;
        characterAnim = gameObject.GetComponent<CharacterAnimator>();
    }
    #endregion Awake

    #region Update
    /// <summary>
    /// Constantly update
    /// </summary>
    void Update()
    {
        float time = TimeManager.Instance.MasterSource.TotalTime;

        //If we have started easing
        if (easingStartTime >= 0f)
        {
            //Get the eased value for the camera
            float lerpValue = cameraManager.GetEasingValue(easingType, easingStartTime, easingDuration);

            //Set the position
            transform.position = Vector3.Lerp(startPosition, endPosition, lerpValue);

            if (handleRotation)
            {
                // rotateAtTime and idleAtFinishTime are compared with the eased value, so they are
                // fractions of the eased progress, not seconds.
                if (rotateFromBeginning)
                {
                    transform.rotation = Quaternion.Lerp(startRotation, endRotation, lerpValue);
                }
                else if (lerpValue > rotateAtTime)
                {
                    // Runs once per move, on the first frame the eased value passes rotateAtTime;
                    // the reset flags in OnSetScriptedMovement let a new move run it again.
                    if (!rotationStarted)
                    {
                        rotationStarted = true;
                        easingStartTimeRotation = time;
                        float timePass = time - easingStartTime;
                        // The rotation phase gets only the time left of the move, so it ends with
                        // the position ease. Example: a 4 s move where rotation starts 1 s in
                        // gives a 3 s rotation.
                        easingDurationRotation = easingDuration - timePass;

                        Quaternion startingRotQuat = new Quaternion();
                        // Rotation restarts from the current facing, which the else branch below
                        // has set to the direction of travel, rather than from the rotation held
                        // when the move began.
                        startingRotQuat.SetLookRotation(transform.forward);

                        startRotation = startingRotQuat;
                    }
                    float lerpRot = cameraManager.GetEasingValue(easingType, easingStartTimeRotation, easingDurationRotation);
                    transform.rotation = Quaternion.Lerp(startRotation, endRotation, lerpRot);
                }
                else
                {
                    //Face the direction we are moving in
                    transform.forward = startDirection;
                }

            }
            
            //If we are idling at finish, and we are finished moving
            if (idleAtFinish && lerpValue >= idleAtFinishTime && !idleSent)
            {
                //have the character idle at the end of the scripted movement
                characterAnim.SendMessage("OnIdle");
                idleSent = true;
            }

            //If our percentage is greater than 1
            if (lerpValue >= 1f)
            {
                //Clear easing start time
                easingStartTime = -1f;                
            }
        }

    }
    #endregion Update
}
