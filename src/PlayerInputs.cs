/*
 * Turns the first touch on screen into discrete swipe directions and sends each as an
 * OnSwipeRequest message to its own GameObject and, once OnInitBattle has supplied one, to the
 * current battle's GameObject. Each frame, Update adds the touch's movement into deltaX and deltaY
 * and classifies the total into one of eight directions once it passes beginInputZone. It sends
 * the direction on the frame the total first reaches endInputZone. After sending it sets
 * waitClear, so the same touch is ignored until it ends, is canceled or a new touch begins. Awake
 * sizes both zones from the screen height and must run before Update.
 */
using UnityEngine;

[AddComponentMenu("Player/Inputs")]
public class PlayerInputs : MonoBehaviour
{
    #region Local
    public enum SwipeDirections
    {
        None = 0,
        Left = 1,
        Right = 2,
        Up = 3,
        Down = 4,
        ToUpRight = 5,
        ToUpLeft = 6,
        ToDownRight = 7,
        ToDownLeft = 8
    }
    #endregion

    #region Variables
    protected bool touchStarted;
    protected BattleData currentBattleData;

    /// <summary>
    /// Pixel distances set in Awake; being static, every instance shares the values from the most
    /// recent Awake.
    /// </summary>
    protected static float beginInputZone;
    protected static float endInputZone;

    protected Vector2 prevPos;
    protected float touchStartTime;

    protected float lastTouchTime = -1;
    protected float touchInputStartTime = -1;

    protected float deltaX;
    protected float deltaY;
    /// <summary>
    /// Swipe length from the previous frame; comparing it with the current length lets a swipe fire
    /// only on the frame the length crosses endInputZone upward.
    /// </summary>
    protected float deltaMag;

    /// <summary>
    /// Set after a swipe fires; while set, movement is not accumulated.
    /// </summary>
    protected bool waitClear;

    protected float tilt;
    /// <summary>
    /// Smoothing rate per second; multiplied by the frame time it gives the blend weight, capped at
    /// 1.
    /// </summary>
    protected static float tiltSmooth = 60f;

    protected GameObject playerGO;

    protected bool beginInputSent;

    protected bool stopInputs;

    /// <summary>
    /// Last sent direction; the same direction is not sent again until a touch begins or is
    /// canceled outside the waitClear state, which resets this to None.
    /// </summary>
    protected SwipeDirections prevSwipeDir;
    #endregion

    // Update is called once per frame
    void Update()
    {
        float delta = TimeManager.Instance.MasterSource.DeltaTime;
        float blend01 = tiltSmooth * delta;
        if (blend01 > 1f)
        {
            blend01 = 1f;
        }

        float antiBlend01 = 1f - blend01;
        #region tilt
        // Exponential smoothing toward the negated accelerometer y: a 1/60 s frame gives blend 1,
        // so tilt jumps straight to -acceleration.y, while 1/120 s gives 0.5 and tilt moves
        // halfway.
        tilt = tilt * antiBlend01;
        tilt -= Input.acceleration.y * blend01;

        #endregion

        #region input
        if (Input.touchCount > 0)
        {
            var touch0 = Input.GetTouch(0);

            if (touch0.phase == TouchPhase.Began)
            {
                // Every new touch is reported to GameManager, even while a swipe is waiting to
                // clear.
                GameManager.Instance.TouchInput();
            }

            if (waitClear)
            {
                touchStarted = false;
                beginInputSent = false;

                // Only a new touch, a lift or a cancel ends the wait; a finger still moving after
                // a swipe keeps being ignored.
                if (touch0.phase == TouchPhase.Began || touch0.phase == TouchPhase.Ended || touch0.phase == TouchPhase.Canceled)
                {
                    deltaX = deltaY = 0;
                    waitClear = false;

                    if (touch0.phase == TouchPhase.Began)
                    {
                        // A new touch measures from its own position, so its first Moved frame
                        // gets a correct delta.
                        prevPos = Input.GetTouch(0).position;
                    }
                }
            }
            else
            {
                if (touch0.phase == TouchPhase.Moved || touch0.phase == TouchPhase.Ended || touch0.phase == TouchPhase.Stationary)
                {
                    // On the first frame of a continuing touch the position is only recorded, so
                    // that frame's delta is zero.
                    if (!touchStarted)
                    {
                        touchStarted = true;
                        prevPos = Input.GetTouch(0).position;
                    }
                    if (touchStarted)
                    {
                        Vector2 curPos = Input.GetTouch(0).position;
                        Vector2 delta2d = curPos - prevPos;
                        prevPos = curPos;

                        deltaX += delta2d.x;
                        deltaY += delta2d.y;
                    }
                }
                else
                {
                    // Reached for the Began and Canceled phases: the accumulated movement is
                    // dropped, and prevSwipeDir is cleared so the next swipe is sent even if it
                    // repeats the last direction.
                    deltaX = deltaY = 0;
                    touchStarted = false;
                    beginInputSent = false;
                    prevSwipeDir = SwipeDirections.None;
                    prevPos = Input.GetTouch(0).position;
                }
            }

        }
        else
        {
            deltaX = deltaY = 0;
            touchStarted = false;
            beginInputSent = false;
        }


        // Magnitude of the delta vector
        float delta2DMag = Mathf.Sqrt((deltaX * deltaX) + (deltaY * deltaY));

        // Calculate the swipe direction
        SwipeDirections swipeDir = SwipeDirections.None;

        // Reset the start time once the swipe is large enough
        if (delta2DMag > beginInputZone * 0.5f)
        {
            touchInputStartTime = -1;
        }

        // endInputZone is four times beginInputZone, so any swipe that fires below has already
        // been classified here.
        if (delta2DMag > beginInputZone)
        {

            float absDeltaX = Mathf.Abs(deltaX);
            float absDeltaY = Mathf.Abs(deltaY);

            // Example: deltaX 100 with deltaY 25 gives 25 <= 29, so Right; deltaY 30 fails the
            // test and goes to the vertical checks.
            if (absDeltaY <= absDeltaX * 0.29f)
            {
                if (deltaX >= 0)
                {
                    swipeDir = SwipeDirections.Right;
                }
                else
                {
                    swipeDir = SwipeDirections.Left;
                }
            }
            else
            {
                if (deltaY >= 0)
                {
                    // Example: deltaY 100 with deltaX 30 gives 30 < 38, so Up; deltaX 50 instead
                    // gives ToUpRight.
                    if (absDeltaX < absDeltaY * 0.38f)
                    {
                        swipeDir = SwipeDirections.Up;
                    }
                    else
                    {
                        if (deltaX >= 0)
                        {
                            swipeDir = SwipeDirections.ToUpRight;
                        }
                        else
                        {
                            swipeDir = SwipeDirections.ToUpLeft;
                        }
                    }
                }
                else
                {
                    if (absDeltaX < absDeltaY * 0.38f)
                    {
                        swipeDir = SwipeDirections.Down;
                    }
                    else
                    {
                        if (deltaX >= 0)
                        {

                            swipeDir = SwipeDirections.ToDownRight;
                        }
                        else
                        {
                            swipeDir = SwipeDirections.ToDownLeft;
                        }
                    }
                }
            }
        }

        // deltaMag still holds last frame's length here. With endInputZone 46.6, lengths of 30 and
        // then 50 fire once, on the second frame.
        if ((deltaMag < endInputZone) && (delta2DMag >= endInputZone))
        {
            if (swipeDir != prevSwipeDir)
            {
                playerGO.SendMessage("OnSwipeRequest", swipeDir);
                if (currentBattleData != null)
                {
                    currentBattleData.gameObject.SendMessage("OnSwipeRequest", swipeDir);
                }
            }

            prevSwipeDir = swipeDir;

            // Zeroing the length before it is stored in deltaMag lets the next swipe cross the
            // threshold from below again.
            delta2DMag = 0;

            lastTouchTime = -1;
            deltaX = deltaY = 0;
            waitClear = true;
            touchStarted = false;
        }

        #endregion

        deltaMag = delta2DMag;
    }

    void Awake()
    {
        // Screens at least 800 pixels tall use the larger base: 233 × 0.05 = 11.65 and 233 × 0.2 =
        // 46.6 pixels. Shorter screens get 8.15 and 32.6.
        beginInputZone = (Screen.height >= 800 ? 233 : 163) * .05f;
        endInputZone = (Screen.height >= 800 ? 233 : 163) * .2f;

        stopInputs = true;
        playerGO = gameObject;
    }

    /// <summary>
    /// Received by message; after this, swipes are also sent to the battle's GameObject.
    /// </summary>
    void OnInitBattle(BattleData newBattle)
    {
        currentBattleData = newBattle;
    }

    void OnReset()
    {
    }
}
