/*
 * Runs a 2D physics player that charges and fires launches, grabs walls with two hands, latches
 * once both hands hold, and walks along blocks. Input System callbacks store raw input and start
 * coroutines, and Update then runs a fixed chain of per-frame checks that read and write shared
 * flags such as launching, grabbing, latching, tryingGrab, onGround and facingBlock. A grab ties a
 * hand's grabJoint to a wall and starts a countdown. If both hands still hold after half a second,
 * the link moves onto each hand's grabFixedJoint; if no latch forms before the countdown ends,
 * every grab is released. Holding jump charges a launch whose strength and angle come from how
 * long each direction was held, and Jump then sets the body's velocity.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Experimental.Rendering.Universal;

public class Launcher : MonoBehaviour
{
    [Header("Cached Refs")]
    [SerializeField] GameObject player;
    [SerializeField] Grabber hand;
    [SerializeField] GameObject realHand;
    [SerializeField] Grabber hand1;
    [SerializeField] GameObject realHand1;
    [SerializeField] GameObject head;
    GameStatus gameStatus;
    UIManager uiManager;
    Grabber grabHand;
    Rigidbody2D rb;
    SpriteRenderer spriteRenderer;
    PlayerInput playerInput;
    AudioSource audioSource;
    Light2D playerLight;

    [Header("Power Vars")]
    [SerializeField] float powerMultiplier = 10f;
    [SerializeField] float torqueMultipler = 10f;
    [SerializeField] float walkingSpeed = 1f;
    [SerializeField] float grabTime = 0.25f;
    [SerializeField] float maxHandPower = 100000f;
    /// <summary>
    /// Current maximum torque written into both hand motors by MotorDeteriorate. It drains at
    /// handPowerChange per second while either motor runs and is reset to maxHandPower by Jump;
    /// with the defaults it takes about 100000 / 333 ≈ 300 seconds to drain.
    /// </summary>
    [SerializeField] float handPower = 100000f;
    [SerializeField] float handPowerChange = 333f;
    public bool grabbing = true; //Bools relating to several stages of the grab technique and state of grabbing.
    /// <summary>
    /// Starting as true lets OnJump accept a launch before any grab has been made, since it
    /// requires latching or onGround.
    /// </summary>
    public bool latching = true;
    bool usingGamepad = true;
    /// <summary>
    /// Speed below which CheckStopped treats a launch as finished.
    /// </summary>
    float stoppedMoveDelta = 0.5f;
    /// <summary>
    /// startHeight is stored at each launch and compared with endHeight at the next one to count
    /// falls.
    /// </summary>
    float startHeight;
    float endHeight;
    /// <summary>
    /// Z angle forced onto the player while walking and when CheckGround snaps it upright.
    /// </summary>
    [SerializeField] float naturalRotation;
    [Header("Arm Refs and Variables")]
    [SerializeField] HingeJoint2D leftArmJoint;
    [SerializeField] HingeJoint2D rightArmJoint;
    /// <summary>
    /// Speeds written into the arm hinge motors by TrySecondaryGrab while exactly one hand holds.
    /// </summary>
    [SerializeField] float leftMotorSpeed;
    [SerializeField] float rightMotorSpeed;
    /// <summary>
    /// Grab refuses to attach while the two hand objects are this far apart or further.
    /// </summary>
    [SerializeField] float maxGrabWidth = 3.5f;
    [SerializeField] HingeJoint2D leftHandJoint;
    [SerializeField] HingeJoint2D rightHandJoint;
    [Header("Public Bools")]
    public bool launching; //Checks player is traversing the Y-axis in the air.
    public bool folding; //Checks player is traversing the Y-axis towards the ground.
    public bool grabTimerActive; //Checks if the player is starting to grab but hasn't gripped.
    public bool tryingGrab;
    public bool tryingLatch;
    public bool startingLaunch;
    public bool walking;
    public bool onGround;
    public bool facingBlock;
    bool cameraTimerActive;
    [Header("Controls")]
    [SerializeField] public float rawInputMovement;
    [SerializeField] public bool rawJump;
    [SerializeField] public bool rawGrab;
    [SerializeField] public bool rawUngrab;
    [Header("Audio")]
    [SerializeField] AudioClip thudClip;
    [SerializeField] AudioClip grabClip;
    [SerializeField] AudioClip jumpClip;
    string currentControlScheme;
    [SerializeField] GameObject currentBlock;
    /// <summary>
    /// Stored so Abort, FullUngrab and StopGrabTimer can stop the exact running instance with
    /// StopCoroutine.
    /// </summary>
    IEnumerator launchCoroutine;
    IEnumerator grabTimer;
    IEnumerator latchCoroutine;

    
    void Start()
    {
        gameStatus = FindObjectOfType<GameStatus>();
        uiManager = FindObjectOfType<UIManager>();

        spriteRenderer = head.GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        playerInput = GetComponent<PlayerInput>();
        audioSource = GetComponent<AudioSource>();
        playerLight = GetComponentInChildren<Light2D>();
        // The iterators are created up front so the StopCoroutine calls have a reference even
        // before any launch, grab or latch has started.
        launchCoroutine = Launch();
        grabTimer = GrabTimer();
        latchCoroutine = TestLatch();
        // WaitForSeconds in every coroutine here runs on scaled time, so a timeScale of 0 would
        // stall charging, grab windows and the latch test.
        Time.timeScale = 1f;
        // Opens a grab window at spawn, so a hand already touching a wall during the first
        // grabTime seconds attaches.
        StartCoroutine(TimedGrab());
        Debug.Log("Max grba distance is " + maxGrabWidth);
    }

    /// <summary>
    /// Order matters: Control may grab before Latch tests for two grabs, and CheckBlock runs before
    /// Walk so that Walk sees this frame's facingBlock and currentBlock. CheckGround, however,
    /// reads facingBlock from the previous frame.
    /// </summary>
    void Update()
    {
        Control();
        TrySecondaryGrab();
        Latch();
        CheckGround();
        CheckStopped();
        CheckBlock();
        BreakGrab();
        SetArmColliders();
        Walk();
        StopGrabTimer();
        MotorDeteriorate();
        OnControlsChanged();
    }

    //Returns a raw input value for Jumping and tests whether the player must start a new Launch coroutine.
    public void OnJump(InputAction.CallbackContext value)
    {
        rawJump = value.ReadValueAsButton();
        // A launch starts only on the press phase, only when no charge or flight is already under
        // way, and only from a latch or the ground.
        if (value.started && !startingLaunch && !launching)
        {

            if (latching || onGround)
            {
                gameStatus.SetPlayerPos(transform);
                // A finished iterator cannot be replayed, so a fresh Launch instance is created
                // for every charge.
                launchCoroutine = Launch();
                StartCoroutine(launchCoroutine);
            }
        }
    }

    public void OnGrab(InputAction.CallbackContext value)
    {
        rawGrab = value.ReadValueAsButton();
        // Opens a grabTime window (0.25 s by default) in which Control tries to attach any hand
        // touching a wall; pressing again while the window is open does nothing.
        if (value.started && !tryingGrab)
        {
            StartCoroutine(TimedGrab());
        }
    }

    public void OnUngrab(InputAction.CallbackContext value)
    {
        rawUngrab = value.ReadValueAsButton();
        if (value.started)
        {
            FullUngrab();
        }
    }

    public void OnMovement(InputAction.CallbackContext value)
    {
        // Only the horizontal axis is kept; its sign drives air torque, hand motors and walking
        // direction.
        var inputMovement = value.ReadValue<Vector2>();
        rawInputMovement = inputMovement.x;
    }

    void MotorDeteriorate()
    {
        // JointMotor2D is a struct, so each motor is copied, changed and assigned back. Both
        // motors take the current handPower even if only one is enabled. At 60 fps the drain is
        // about 333 / 60 ≈ 5.6 per frame, and the value is clamped at 0.
        if(rightHandJoint.useMotor || leftHandJoint.useMotor)
        {
            JointMotor2D motor = rightHandJoint.motor;
            motor.maxMotorTorque = handPower;
            rightHandJoint.motor = motor;
            motor = leftHandJoint.motor;
            motor.maxMotorTorque = handPower;
            leftHandJoint.motor = motor;
            if(handPower > 0f)
            {
                handPower -= handPowerChange * Time.deltaTime;
            } if(handPower < 0f)
            {
                handPower = 0f;
            }
        }
    }

    void StopGrabTimer()
    {
        // Once latched or no longer grabbing, the countdown must stop so it cannot release a
        // finished latch; the head colour is reset because the flashing may have stopped while
        // grey.
        if (latching || !grabbing)
        {
            if (grabTimerActive)
            {
                StopCoroutine(grabTimer);
                grabTimerActive = false;
                spriteRenderer.color = Color.white;
            }
        }
    }

    void SetArmColliders()
    {
        // Each hand's collider is switched off while that hand holds a grab and back on otherwise.
        if(hand.grabbing)
        {
            hand.collider.enabled = false;
        } else
        {
            hand.collider.enabled = true;
        }

        if(hand1.grabbing)
        {
            hand1.collider.enabled = false;
        } else
        {
            hand1.collider.enabled = true;
        }
    }

    void Walk()
    {
        // Walking needs a block under the player's local down ray plus the ground ray, and no
        // launch, charge or latch test in progress. Because CheckBlock runs first in Update,
        // facingBlock being true means currentBlock is not null here.
        if(onGround && facingBlock && !launching && !startingLaunch && !tryingLatch)
        {
            walking = true;
        } else
        {
            walking = false;
        }
        if (walking)
        {
            if (rawInputMovement > 0f)
            {
                // Any walking input releases every grab first.
                FullUngrab();
                // On ice, a force of 33 is added each frame until walkingSpeed is reached and the
                // speed is then capped. On other blocks the horizontal velocity is set directly.
                if (currentBlock.tag != "ice")
                {
                    rb.velocity = new Vector2(walkingSpeed, rb.velocity.y);
                }
                else
                {
                    if (rb.velocity.x < walkingSpeed)
                    {
                        rb.AddForce(Vector2.right * 33f);
                    }
                    else
                    {
                        rb.velocity = new Vector2(walkingSpeed, rb.velocity.y);
                    }
                }
                // Rotation is frozen and the angle forced to naturalRotation only while moving,
                // and freed again when idle or not walking.
                player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
                player.transform.eulerAngles = new Vector3(0, 0, naturalRotation);
                hand.Walk(true);
                hand1.Walk(true);
            } else if (rawInputMovement < 0f)
            {
                FullUngrab();
                if (currentBlock.tag != "ice")
                {
                    rb.velocity = new Vector2(-walkingSpeed, rb.velocity.y);
                }
                else
                {
                    if (rb.velocity.x > -walkingSpeed)
                    {
                        rb.AddForce(-Vector2.right * 33f);
                    }
                    else
                    {
                        rb.velocity = new Vector2(-walkingSpeed, rb.velocity.y);
                    }
                }
                player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
                player.transform.eulerAngles = new Vector3(0, 0, naturalRotation);
                hand.Walk(false);
                hand1.Walk(false);
            } else
            {
                hand.StopWalking();
                hand1.StopWalking();
                player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
                // With no input, ice keeps its sliding velocity, while other blocks stop
                // horizontal motion at once.
                if (currentBlock.tag != "ice")
                {
                    rb.velocity = new Vector2(0, rb.velocity.y);
                }
            }
        } else
        {
            player.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        }
    }

    void Control()
    {
        if (rawInputMovement > 0f)
        {

            if (launching && !grabbing)
            {
                // Positive torque turns counterclockwise in Unity 2D, so right input spins
                // clockwise. Torque is added only while angular speed stays within 360 degrees per
                // second in that direction.
                if (rb.angularVelocity > -360f)
                {
                    rb.AddTorque(-torqueMultipler * Time.deltaTime);
                }
            }
            else if(launching && grabbing)
            {
                // While flying with a grab, torque is still applied unless both hands touch a
                // wall.
                if(!hand.collidingWithWall || !hand1.collidingWithWall)
                {
                    if (rb.angularVelocity > -360f)
                    {
                        rb.AddTorque(-torqueMultipler * Time.deltaTime);
                    }
                }
            }
            // Hand motors run only while grabbing but not latched, and any zero input turns them
            // off.
            if (grabbing && !latching)
            {
                rightHandJoint.useMotor = true;
                leftHandJoint.useMotor = true;
            }
        }

        else if (rawInputMovement < 0f)
        {
            if (launching && !grabbing)
            {
                if (rb.angularVelocity < 360f)
                {
                    rb.AddTorque(torqueMultipler * Time.deltaTime);
                }
            }
            else if (launching && grabbing)
            {
                if (!hand.collidingWithWall || !hand1.collidingWithWall)
                {
                    if (rb.angularVelocity < 360f)
                    {
                        rb.AddTorque(torqueMultipler * Time.deltaTime);
                    }
                }
            }
            if(grabbing && !latching)
            {
                rightHandJoint.useMotor = true;
                leftHandJoint.useMotor = true;
            }
        }
        else
        {
            rightHandJoint.useMotor = false;
            leftHandJoint.useMotor = false;
        }

        // During a grab window, each hand touching a wall body tries Grab; Grab itself rejects
        // hands that already hold.
        if(tryingGrab)
        {
            if(hand.collidingWallRB != null)
            {
                Grab(realHand, hand.collidingWallRB.GetComponent<Rigidbody2D>());
            } if(hand1.collidingWallRB != null)
            {
                Grab(realHand1, hand1.collidingWallRB.GetComponent<Rigidbody2D>());
            }
        }
    }
    
    //Called on the start of jump input. Used to track how long the player has been applying the intended launch direction (X movement and rotation). Also sees how often the player changes direction.
    IEnumerator Launch()
    {
        startingLaunch = true;
        // Charging lasts at most one second of summed frame time or until jump is released.
        float totalTime = 1f;
        float total = 0f;
        //dirTimes[0] = stagnant, [1] = turningLeft, [2] = turningRight
        float[] dirTime = new float[3];
        for(int i = 0; i < 3; i++)
        {
            dirTime[i] = 0f;
        }
        float p = 0f;
        float dir = 0f;
        Vector2 dirVec;

        // Each frame adds its deltaTime to exactly one bucket, so total is the charge time so far.
        // The Inverse preference swaps which bucket left and right input fill.
        while (total < totalTime && rawJump)
        {
            if (usingGamepad && Gamepad.current != null)
            {
                // Rumble ramps with the charge, up to 0.5 on the low motor and 0.1 on the high
                // motor.
                Gamepad.current.SetMotorSpeeds(total / totalTime / 2, total / totalTime / 10);
                
            }
            if (rawInputMovement < 0f)
            {
                if(PlayerPrefs.GetInt("Inverse") == 0)
                {
                    dirTime[1] += Time.deltaTime;
                }else
                {
                    dirTime[2] += Time.deltaTime;
                }
            }
            else if (rawInputMovement > 0f)
            {
                if (PlayerPrefs.GetInt("Inverse") == 0)
                {
                    dirTime[2] += Time.deltaTime;
                } else
                {
                    dirTime[1] += Time.deltaTime;
                }
            } else
            {
                dirTime[0] += Time.deltaTime;
            }
            total = 0;
            for (int i = 0; i < 3; i++)
            {
                total += dirTime[i];
            }
            // During charging p is a fifth of the final power, so the head previews the aim at
            // most 0.2 units from the body.
            p = total / totalTime/5;
            // x is the net right-minus-left share and y is the neutral share, so the angle leans
            // towards the more-held side. Example: 0.5 s right and 0.5 s neutral gives (0.5, 0.5),
            // a 45 degree launch; the preview subtracts 180, placing the head at -135 degrees,
            // opposite the launch.
            dirVec = new Vector2((-dirTime[1]+dirTime[2]) / total, dirTime[0] / total);
            dir = Mathf.Atan2(dirVec.y, dirVec.x) * Mathf.Rad2Deg - 180f;

            head.transform.position = new Vector2(transform.position.x, transform.position.y) + p * new Vector2(Mathf.Cos(dir * Mathf.Deg2Rad), Mathf.Sin(dir * Mathf.Deg2Rad));
            // Waiting per frame lets each loop pass add exactly one frame's deltaTime.
            yield return new WaitForEndOfFrame();
        }
        p = total / totalTime;

        // Power is capped at 1, which a full one-second charge reaches.
        if (p > 1f) { p = 1f; }
        dirVec = new Vector2((-dirTime[1]+dirTime[2]) / total, dirTime[0] / total);
        dir = Mathf.Atan2(dirVec.y, dirVec.x) * Mathf.Rad2Deg;
        // The hands get their jump call 0.33 s before the velocity is applied.
        hand.Jump();hand1.Jump();
        yield return new WaitForSeconds(.33f);
        head.transform.position = transform.position;
        if (usingGamepad && Gamepad.current != null)
        {
            Gamepad.current.SetMotorSpeeds(p, p);
        }
        // Example: p 1, dir 45 and powerMultiplier 10 give a launch velocity of about (7.07, 7.07)
        // on top of any block velocity.
        Jump(p, dir);
        yield return new WaitForSeconds(.1f);
        if (usingGamepad && Gamepad.current != null)
        {
            Gamepad.current.ResetHaptics();

        }
        // Cleared only after the short rumble, so OnJump rejects new launches until then.
        startingLaunch = false;
        Debug.Log("Launch control ended with a time of " + total + " with " + dirTime[0] + " straight, " + dirTime[1] + " left, " + dirTime[2] + " right.");
    }

    IEnumerator TimedGrab()
    {
        tryingGrab = true;
        yield return new WaitForSeconds(grabTime);
        tryingGrab = false;
    }

    void BreakAim()
    {
        // Cancels a charge if the body is moving faster than 1 unit per second without being in
        // flight.
        if (rb.velocity.magnitude > 1f && !launching)
        {
            Abort();
            Debug.Log("Player is moving again, jumping");
        }
    }

    //Ends the launch coroutine.
    void Abort()
    {
        // The head is recentred because Launch may have been stopped while it was offset for the
        // aim preview.
        StopCoroutine(launchCoroutine);
        head.transform.position = this.transform.position;
        startingLaunch = false;
    }

    //Casts a ray from the player downwards with a distance of 2f, red. Checks if the given raycast has hit a block. Sets the player's parent to the block hit. Also sets bool facingBlock.
    void CheckBlock()
    {
        RaycastHit2D hit = BlockCast();
        if (hit)
        {
            // Parenting to the block makes the player follow the block's transform as it moves.
            transform.parent = hit.transform;
            currentBlock = hit.collider.gameObject;
        }
        else
        {
            transform.parent = null;
            currentBlock = null;
        }
        // RaycastHit2D converts to true only when the ray hit a collider.
        facingBlock = hit;
    }

    void CheckPlayerIsInCamera()
    {
        Vector3 pos = Camera.main.WorldToViewportPoint(transform.position);
        // Viewport coordinates run 0 to 1 across the screen, so a margin of 0.1 is allowed beyond
        // each edge, and z at or below 0 means behind the camera.
        if (pos.x < -0.1 || pos.x > 1.1 || pos.y < -0.1 || pos.y > 1.1 || pos.z <= 0)
        {
            FindObjectOfType<FollowPlayer>().SetFollow(true);
            if (Camera.main.transform.position.z > -1)
            {
                FindObjectOfType<FollowPlayer>().SetTarget(new Vector3(0, 0, -10), 1f, false, false);
            }
            Debug.LogWarning("Player is out of view and will now be followed");
        }
    }

    IEnumerator CameraTimeCheck(float t)
    {
        // Keeps cameraTimerActive true for t seconds of scaled time.
        cameraTimerActive = true;
        yield return new WaitForSeconds(t);
        cameraTimerActive = false;
    }

    //Calculates a small cast below the player. If it hits something, set the player's angle to the natural angle.
    void CheckGround()
    {
        // This ray points along world down while BlockCast follows the player's own down, so a
        // tilted player can hit ground here but miss in BlockCast. That case snaps it back to
        // naturalRotation unless it is launching or grabbing.
        onGround = FlipCast();
        if (onGround && !launching && !facingBlock && !grabbing)
        {
            Debug.Log("Flipping");
            transform.eulerAngles = new Vector3(0, 0, naturalRotation);
        }
    }


    //Casts a ray against layers 10 and 11 along the player's down vector for 2 units, drawn red.
    RaycastHit2D BlockCast()
    {
        // The mask is 3072, selecting only layers 10 and 11.
        int layerMask = (1 << 11) | (1 << 10);
        float rayDist = 2f;
        Debug.DrawRay(transform.position, -transform.up * rayDist, Color.red);
        return Physics2D.Raycast(transform.position, -transform.up, rayDist, layerMask);
    }

    //Casts a ray against layers 10 and 11 straight down for 2 units, drawn blue.
    RaycastHit2D FlipCast()
    {
        int layerMask = (1 << 11) | (1 << 10);
        float rayDist = 2f;
        Debug.DrawRay(transform.position, Vector2.down * rayDist, Color.blue);
        return Physics2D.Raycast(transform.position, Vector2.down, rayDist, layerMask);
    }

    //Set the player's position and angle.
    public void SetPlayerPos(float[] pos, float rot)
    {

        // pos must hold at least three values.
        transform.position = new Vector3(pos[0], pos[1], pos[2]);
        transform.eulerAngles = new Vector3(0, 0, rot);
    }

    //Starts the latch test once both hands are grabbing.
    void Latch()
    {
        // TestLatch sets tryingLatch straight away, so only one test runs at a time.
        if(hand.grabbing && hand1.grabbing && !latching && !tryingLatch)
        {
            latchCoroutine = TestLatch();
            StartCoroutine(latchCoroutine);
        }
    }

    IEnumerator TestLatch()
    {
        tryingLatch = true;
        // Clearing tryingGrab ends the grab window, so Control stops attaching hands during the
        // test.
        tryingGrab = false;
        yield return new WaitForSeconds(.5f);
        tryingLatch = false;
        if (hand.grabbing && hand1.grabbing)
        {
            latching = true;
            // Each hand's fixed joint takes over the body and anchor of its grab joint before the
            // grab joint is cleared, so both hands stay attached to the same points.
            hand.grabFixedJoint.connectedBody = hand.grabJoint.connectedBody;
            hand.grabFixedJoint.connectedAnchor = hand.grabJoint.connectedAnchor;
            hand1.grabFixedJoint.connectedBody = hand1.grabJoint.connectedBody;
            hand1.grabFixedJoint.connectedAnchor = hand1.grabJoint.connectedAnchor;

            hand.grabFixedJoint.enabled = true;
            hand1.grabFixedJoint.enabled = true;

            //If the player is latching to a dynamic object, we want our new set of joints to all be dynamic that weren't already.
            Rigidbody2D p = transform.parent ? transform.parent.GetComponent<Rigidbody2D>() : null;
            if (p)
            {
                // All three player bodies copy the parent's body type, so a static parent is first
                // made kinematic. FullUngrab later restores the player bodies, but not the parent,
                // to Dynamic.
                if(p.bodyType == RigidbodyType2D.Static)
                {
                    p.bodyType = RigidbodyType2D.Kinematic;
                }
                rb.bodyType = p.bodyType;
                hand.rb.bodyType = p.bodyType;
                hand1.rb.bodyType = p.bodyType;
            }

            rb.velocity = Vector2.zero;
            hand.rb.velocity = Vector2.zero;
            hand1.rb.velocity = Vector2.zero;
            rb.angularVelocity = 0f;
            hand.rb.angularVelocity = 0f;
            hand1.rb.angularVelocity = 0f;

            hand.grabJoint.enabled = false;
            hand.grabJoint.connectedBody = null;
            hand.grabJoint.connectedAnchor = new Vector2(0f, 0f);
            hand1.grabJoint.enabled = false;
            hand1.grabJoint.connectedBody = null;
            hand1.grabJoint.connectedAnchor = new Vector2(0f, 0f);

            Debug.Log("(grab) Latching");
        }
    }

    public void Grab(GameObject h, Rigidbody2D wall)
    {
        Collider2D wallCol = wall.GetComponent<Collider2D>();
        // This local hand is the Grabber above h and hides the field of the same name for the rest
        // of the method.
        Grabber hand = h.GetComponentInParent<Grabber>();
        // A grab needs a free hand, a hand position outside the wall collider, and the two hand
        // objects closer than maxGrabWidth, whichever hand is grabbing.
        if (!hand.grabbing && !wallCol.OverlapPoint(h.transform.position) && Vector2.Distance(realHand.transform.position, realHand1.transform.position) < maxGrabWidth)
        {
            grabHand = h.GetComponentInParent<Grabber>();
            grabbing = true;
            grabHand.grabbing = true;
            audioSource.PlayOneShot(grabClip);
            Debug.Log("Changing anchor");
            hand.grabJoint.connectedBody = wall;
            Debug.Log("Ver very special spot on wall is " + wall.transform.InverseTransformPoint(wallCol.ClosestPoint(hand.hand.transform.position)));
            // connectedAnchor is in the wall's local space, so the collider point nearest the hand
            // is converted from world space.
            hand.grabJoint.connectedAnchor = wall.transform.InverseTransformPoint(wallCol.ClosestPoint(hand.hand.transform.position));
            hand.grabJoint.enabled = true;
            grabHand.StopWalking();
            // A running countdown is not restarted, so the second hand does not extend the time
            // allowed to latch.
            if(!grabTimerActive)
            {
                grabTimer = GrabTimer();
                StartCoroutine(grabTimer);
            }
            StartCoroutine(Rumble(.25f, .1f, .25f));
            Debug.Log("(grab) " + h.name + " is grabbing");
        } else
        {
            Debug.Log(hand.name + ".grabbing = " + hand.grabbing+ ". Hand is in wall: " + wallCol.bounds.Contains(h.transform.position));
        }
    }

    public IEnumerator Rumble(float leftMotor, float rightMotor, float time)
    {
        // With no gamepad in use this finishes at once with no effect.
        if (usingGamepad && Gamepad.current != null)
        {
            Gamepad.current.SetMotorSpeeds(leftMotor, rightMotor);
            yield return new WaitForSeconds(time);
            Gamepad.current.ResetHaptics();
        }
    }

    void FullUngrab()
    {
        // Stopping the latch test keeps it from latching a player that has just let go.
        StopCoroutine(latchCoroutine);
        tryingLatch = false;
        rb.constraints = RigidbodyConstraints2D.None;
        hand.rb.constraints = RigidbodyConstraints2D.None;
        hand1.rb.constraints = RigidbodyConstraints2D.None;
        rb.bodyType = RigidbodyType2D.Dynamic;
        hand.rb.bodyType = RigidbodyType2D.Dynamic;
        hand1.rb.bodyType = RigidbodyType2D.Dynamic;
        // Every Grabber in the scene is cleared, not only the two hands. StopGrabTimer then stops
        // the countdown on the next Update because grabbing is now false.
        foreach (Grabber g in FindObjectsOfType<Grabber>())
        {
            g.grabJoint.enabled = false;
            g.grabJoint.connectedBody = null;
            g.grabJoint.connectedAnchor = new Vector2(0f, 0f);
            g.grabFixedJoint.enabled = false;
            g.grabFixedJoint.connectedBody = null;
            g.grabFixedJoint.connectedAnchor = new Vector2(0f, 0f);
            g.grabbing = false;
        }
        grabbing = false;
        latching = false;
    }

    /// <summary>
    /// Frees one hand's joints and cancels any charge, but clears grabbing and latching for the
    /// whole player; the other hand's joints are left as they are.
    /// </summary>
    public void Ungrab(Grabber h)
    {
        rb.constraints = RigidbodyConstraints2D.None;
        hand.rb.constraints = RigidbodyConstraints2D.None;
        hand1.rb.constraints = RigidbodyConstraints2D.None;
        Abort();
        h.grabJoint.enabled = false;
        h.grabJoint.connectedBody = null;
        h.grabJoint.connectedAnchor = new Vector2(0f, 0f);
        h.grabFixedJoint.enabled = false;
        h.grabFixedJoint.connectedBody = null;
        h.grabFixedJoint.connectedAnchor = new Vector2(0f, 0f);
        h.grabbing = false;
        grabbing = false;
        latching = false;
    }

    //If the latch is not made before this timer runs out, the player is taken out of the grabbing state and all grabs are lost.
    IEnumerator GrabTimer()
    {
        Debug.Log("Starting Grab Timer");
        grabTimerActive = true;
        // Flashes speed up across three stages: 2 × 0.625 + 4 × 0.375 + 8 × 0.25 = 4.75 seconds
        // before everything is released.
        for(int i = 0; i < 2; i++)
        {

            spriteRenderer.color = Color.gray;
            yield return new WaitForSeconds(0.125f);
            spriteRenderer.color = Color.white;
            yield return new WaitForSeconds(0.5f);
        }
        for (int i = 0; i < 4; i++)
        {

            spriteRenderer.color = Color.gray;
            yield return new WaitForSeconds(0.125f);
            spriteRenderer.color = Color.white;
            yield return new WaitForSeconds(0.25f);
        }
        for (int i = 0; i < 8; i++)
        {

            spriteRenderer.color = Color.gray;
            yield return new WaitForSeconds(0.125f);
            spriteRenderer.color = Color.white;
            yield return new WaitForSeconds(0.125f);
        }

        Debug.Log("Grab Timer ended and still not latching");
        FullUngrab();
        grabTimerActive = false;
    }

    //A second grab done when only one hand is grabbing. If both hands touch a wall, both try to grab; otherwise the arm motors pivot the arms towards a second grab.
    void TrySecondaryGrab()
    {
        if(hand.collidingWallRB && hand1.collidingWallRB)
        {
            // Together these tests mean exactly one hand holds.
            if (!hand.grabbing || !hand1.grabbing)
            {
                if (hand.grabbing || hand1.grabbing)
                {
                    // Both hands must touch layer 10 bodies; Grab skips the hand that already
                    // holds. The return keeps the arm motors from also being driven this frame.
                    if (hand.collidingWallRB.gameObject.layer == 10 && hand1.collidingWallRB.gameObject.layer == 10)
                    {
                        Debug.Log("(grab) Trying secondary grab");
                        Grab(realHand, hand.collidingWallRB.GetComponent<Rigidbody2D>());
                        Grab(realHand1, hand1.collidingWallRB.GetComponent<Rigidbody2D>());
                    }
                    return;
                }
            }
        }

        // If at least one hand is off the wall while exactly one holds, the arm motors swing the
        // arms at the configured speeds.
        if(!hand.collidingWithWall || !hand1.collidingWithWall)
        {
            if (!hand.grabbing || !hand1.grabbing)
            {
                if (hand.grabbing || hand1.grabbing)
                {
                    JointMotor2D motor;
                    motor = rightArmJoint.motor;
                    motor.motorSpeed = rightMotorSpeed;
                    rightArmJoint.motor = motor;
                    rightArmJoint.useMotor = true;

                    motor = leftArmJoint.motor;
                    motor.motorSpeed = leftMotorSpeed;
                    leftArmJoint.motor = motor;
                    leftArmJoint.useMotor = true;
                    return;
                }
            }
        }

        // Both arm motors are always switched together, so checking the right one is enough.
        if (rightArmJoint.useMotor) {
            rightArmJoint.useMotor = false;
            leftArmJoint.useMotor = false;
        }
    }



    //Sees if the player has stopped and whether or not they are in the continuing phase
    void CheckStopped()
    {
        if (launching)
        {
            // A launch ends when the body is slow with both hands on a wall, slow on the ground,
            // or when both hands hold.
            if ((rb.velocity.magnitude < stoppedMoveDelta && hand.collidingWithWall && hand1.collidingWithWall) || (rb.velocity.magnitude < stoppedMoveDelta && onGround) || (hand.grabbing && hand1.grabbing))
            {
                launching = false;
            }
            else if (rb.velocity.magnitude < stoppedMoveDelta && onGround)
            {
                launching = false;
            }
        }
    }

    public void Jump(float power, float direction)
    {
        float fallHeight = 0.5f;
        gameStatus.AddJump();
        Debug.Log("(launch) Launching with a power value of " + power + ", and a direction of " + direction + "");

        // Fall check example: startHeight 3.0 and a current height of 2.4 gives 2.4 < 2.5, so a
        // fall is counted.
        endHeight = transform.position.y;
        if(endHeight < startHeight - fallHeight)
        {
            gameStatus.AddFall();
            Debug.Log("(stats) Last jump was a fall");
        }
        Debug.Log("Prelaunch velocity = " + rb.velocity);
        FullUngrab();
        // Volume follows the launch power, from 0 to 1.
        audioSource.PlayOneShot(jumpClip, power);
        if (currentBlock)
        {
            // A launch from a block adds the block's velocity, so the block needs a Rigidbody2D.
            rb.velocity = currentBlock.GetComponent<Rigidbody2D>().velocity + power * powerMultiplier * new Vector2(Mathf.Cos(direction * Mathf.Deg2Rad), Mathf.Sin(direction * Mathf.Deg2Rad));
        } else
        {
            rb.velocity = power * powerMultiplier * new Vector2(Mathf.Cos(direction * Mathf.Deg2Rad), Mathf.Sin(direction * Mathf.Deg2Rad));
        }

        launching = true;
        startHeight = transform.position.y;
        handPower = maxHandPower;
    }

    void BreakGrab()
    {
        float breakingDistance = 2f;
        // Only realHand's distance from the body is measured, and only that hand is released by
        // Ungrab.
        if (grabbing && !startingLaunch && Vector2.Distance(transform.position, realHand.transform.position) > breakingDistance)
        {
            Ungrab(hand);
            Debug.Log("hand is to far and will break. Distance = " + Vector2.Distance(transform.position, realHand.transform.position));
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Debug.Log("Bump " + collision.relativeVelocity.magnitude);
        // Example: a relative speed of 15 gives volume and low-motor rumble of 0.5; speeds above
        // 30 give values above 1.
        if (collision.relativeVelocity.magnitude > 5)
        {
            float vol = collision.relativeVelocity.magnitude / 30f;
            PlayThudSound(vol);
            StartCoroutine(Rumble(vol, 0f, .25f));
        }
    }

    void PlayThudSound(float vol)
    {
        audioSource.PlayOneShot(thudClip, vol);
    }    
    
    public void OnControlsChanged()
    {
        Debug.Log("Controls changed");
        // Called from Update every frame but acts only when the scheme name changes. "Gamepad"
        // selects hint type 1, anything else type 0, and usingGamepad gates all rumble.
        if(playerInput.currentControlScheme != currentControlScheme)
        {
            currentControlScheme = playerInput.currentControlScheme;
            if(currentControlScheme == "Gamepad")
            {
                Debug.Log("Using gamepad");
                usingGamepad = true;
                gameStatus.SetHintType(1);
            }
            else
            {
                Debug.Log("Using Keyboard");
                usingGamepad = false;
                gameStatus.SetHintType(0);
            }
        }
    }

    public void OnPause(InputAction.CallbackContext value)
    {
        Debug.Log("Toggling pause");
        // Only the press phase toggles pause, so holding or releasing the key does not toggle it
        // again.
        if (value.started)
        {
            uiManager.Pause();
            Debug.Log("Toggling pause");
        }
    }


    public void OnDebug(InputAction.CallbackContext value)
    {
        if (value.started)
        {
            Debug.Log("Debugging");
            uiManager.Debug();
        }
    }

    public void SetPlayerLight(float i, Vector2 r)
    {
        // r.x sets the inner radius and r.y the outer radius.
        playerLight.intensity = i;
        playerLight.pointLightInnerRadius = r.x;
        playerLight.pointLightOuterRadius = r.y;
    }
}
