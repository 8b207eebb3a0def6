/*
 * Drives a hovering vehicle that either a player or an autopilot controls, moving it through a
 * CharacterController. Each Update rebuilds a desired direction in vel from keyboard, Rewired,
 * touch or the current race node, turns it into forward and strafe momentum, holds the body a set
 * height above ground found by a downward raycast, and moves the controller along the drifting
 * heading in shipVelocity. playerEnter runs startEngines, which enables the controller and sets
 * enginesRunning only after about a second; playerExit and forcePlayerExit run doExit, which ends
 * by running stopEngines. The vehicle's forward direction is -transform.right throughout, and its
 * wanted yaw is kept in angle.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class basicVehicle : MonoBehaviour {

    /// <summary>
    /// True only when the static playerControls.player exists and is the current rider; the AI
    /// branch of playerEnter never sets target, so AI vehicles report false.
    /// </summary>
    public bool IsPlayerInVehicle {
        get { return playerControls.player != null && target == playerControls.player.transform; }
    }

    /// <summary>
    /// Caps forwardMomentum at ±speed and strafeMomentum at ±speed/1.5; controller speed is also
    /// divided by it to scale engine volume, pitch and shake.
    /// </summary>
    public float speed = 40.0f;
    public float acceleration = 5.0f;
    /// <summary>
    /// Rate at which forwardMomentum eases to zero when there is no forward or reverse input.
    /// </summary>
    public float slowDown = 0.5f;
    public float turnSpeed = 60.0f;
    /// <summary>
    /// Rate at which shipVelocity swings toward the current facing; low values let the vehicle keep
    /// sliding along its old heading after a turn.
    /// </summary>
    public float drift = 1;
    public float turnAcceleration = 6.0f;

    /// <summary>
    /// shakeSpeed is the seconds between new random rider offsets; shakeIntensity scales how far
    /// each offset may go.
    /// </summary>
    public float shakeSpeed = 0.05f;
    public float shakeIntensity = 0.33f;

    /// <summary>
    /// When set, reverse and strafing are ignored, and entering water halves movement through
    /// targetWater.
    /// </summary>
    public bool animalMount;

    /// <summary>
    /// At Start the vehicle takes only this reference's yaw plus matchOffset degrees, and
    /// matchPosition's position.
    /// </summary>
    public Transform matchStartingRotation;
    public Transform matchPosition;
    public float matchOffset;

    public Transform yChild;
    public Transform playerPosition;
    public Transform playerExitPosition;
    public GameObject enterParticle;
    public GameObject playerModel;
    public ParticleSystem exhaust;
    public AudioSource engineAudioSource;

    public AudioClip collisionSound;

    /// <summary>
    /// Hover height above the floor while engines are off versus running; heightChangeSpeed is the
    /// easing rate toward it.
    /// </summary>
    public float idleHeight = 1.0f;
    public float activeHeight = 2.5f;
    public float heightChangeSpeed = 2.0f;
    public float slopeSpeed = 2.0f;
    /// <summary>
    /// Largest ground distance at which the vehicle is still held up; beyond it, it falls under
    /// gravity.
    /// </summary>
    public float heightCheck = 5.0f;

    public bool useStrafe = true;

    public bool usePitch = true;

    /// <summary>
    /// Used by both the hover raycast and the slope raycast.
    /// </summary>
    public LayerMask layerMask;
    /// <summary>
    /// gimbal is tilted to match the ground slope; vehicleModel then has the vehicle's yaw
    /// reapplied in rotateToSlope.
    /// </summary>
    public Transform gimbal;
    public Transform vehicleModel;

    public bool isAI;

    private AudioSource moveAudioSource;

    private CharacterController controller;
    /// <summary>
    /// Rider transform, parented under the vehicle while riding and null when empty.
    /// </summary>
    private Transform target;
    /// <summary>
    /// While false, vel is zeroed each frame so input has no effect; set by playerEnter and cleared
    /// at the end of doExit.
    /// </summary>
    private bool vehicleActive = false;
    /// <summary>
    /// Set only at the end of startEngines and cleared at the end of stopEngines, so input is
    /// ignored during the roughly one second spin-up and spin-down.
    /// </summary>
    private bool enginesRunning = false;
    private bool exiting;

    /// <summary>
    /// Wanted yaw in degrees; non-AI vehicles ease their rotation toward it each frame.
    /// </summary>
    private float angle;
    private float strafeAngle;
    private float strafeMomentum;

    /// <summary>
    /// Yaw at the start of the frame, compared with angle to get this frame's turn rate for
    /// lookVel.
    /// </summary>
    private float lastAngle;
    private float lastVel;
    /// <summary>
    /// Smoothed controller speed, used to push the rider back from the seat as the vehicle speeds
    /// up.
    /// </summary>
    private float accelMag;
    private float lookVel;

    private float forwardMomentum;

    /// <summary>
    /// Smoothed heading that movement follows; it lags the facing by the drift rate.
    /// </summary>
    private Vector3 shipVelocity;
    /// <summary>
    /// Desired movement direction for this frame only, rebuilt from zero at the top of every
    /// Update.
    /// </summary>
    private Vector3 vel;

    /// <summary>
    /// Anchor and current point of the left-half touch stick, in screen pixels.
    /// </summary>
    private Vector2 leftJoyStart;
    private Vector2 leftJoyEnd;
    [Space(10f)]
    private Vector2 rightJoyStart;
    private Vector2 rightJoyEnd;

    private Vector3 shakePos;
    private float shakeCounter = 0;

    [Space(10f)]
    public bool canDriveVehicle = true;
    /// <summary>
    /// Touch deadzones in screen pixels of drag from the anchor point.
    /// </summary>
    public float throttleDeadzone = 60.0f;
    public float turnDeadzone = 60.0f;
    public float strafeDeadzone = 60.0f;



    /// <summary>
    /// Vertical speed; negative while falling, eased back to zero on landing.
    /// </summary>
    private float gravity;

    /// <summary>
    /// Rotation from the gimbal's up to the last ground normal hit; kept from the previous hit when
    /// the slope ray misses.
    /// </summary>
    private Quaternion normal;

    private float vehicleHeight = 1;

    private bool useCollisionSound = true;

    /// <summary>
    /// Values at or below -9999 mean no water floor; anything higher replaces the ground height as
    /// the hover floor.
    /// </summary>
    private float yClamp = -10000.0f;

    /// <summary>
    /// Movement multiplier target and its smoothed value; 1 normally, 0.5 for an animal mount in
    /// water.
    /// </summary>
    private float targetWater = 1;
    private float waterSpeed = 1;

    private Quaternion lookRot;
    public raceManager targetRaceManager;
    /// <summary>
    /// Race node the autopilot is steering toward; while null the autopilot neither steers nor
    /// thrusts.
    /// </summary>
    private Transform targetNode;
    private bool inAir;

    public ParticleSystem collisionParticle;
    Player player;

    public bool startRaceOnEnter;

    /// <summary>
    /// Blocks playerEnter and keeps enterParticle hidden after the engines stop.
    /// </summary>
    private bool destroyed;

    public bool showDebug;

    public enemyAnimator enemyAnim;






    // Use this for initialization
    void Start () {

        // Optional spawn alignment to a reference object; pitch and roll of the reference are
        // ignored.
        if (matchStartingRotation)
        {
            transform.rotation = Quaternion.Euler(0, matchStartingRotation.eulerAngles.y + matchOffset, 0);
        }

        if (matchPosition)
        {
            transform.position = matchPosition.position;
        }


        // Both components must be on this GameObject; movement audio starts silent and is driven
        // by speed in Update.
        controller = GetComponent<CharacterController>();
        moveAudioSource = GetComponent<AudioSource>();
        moveAudioSource.volume = 0;

        // Seeds the wanted yaw with the current yaw so the first Update does not swing the vehicle
        // around.
        angle = transform.eulerAngles.y;


        if (playerModel)
        {
            playerModel.SetActive(false);
        }

        if(exhaust)
        {
            exhaust.Stop();
        }



        // AI vehicles take their first race node and start their engines immediately.
        if(isAI == true)
        {
            
            getNewNode();

            playerEnter();
        }

        // Get the Rewired Player object for this player.
        if(Rewired.ReInput.isReady)
        player = ReInput.players.GetPlayer(0);

    }

    /// <summary>
    /// While false, Update skips all driving input but the vehicle still hovers and carries its
    /// momentum.
    /// </summary>
    public void setVehicleState(bool state)
    {
        Debug.Log("VEHICLE SET TO: " + state);
        canDriveVehicle = state;
    }
	
    /// <summary>
    /// The next getNewNode call then passes null to the race manager.
    /// </summary>
    public void resetNode()
    {
        targetNode = null;
    }

    public void getNewNode()
    {
        // Asks targetRaceManager for the node after the current one; targetRaceManager must be
        // assigned.
        targetNode = targetRaceManager.getNextNode(targetNode) ;
    }

	// Update is called once per frame
	void Update () {

        // Vehicle movement input. 
        lastAngle = angle;
        // Starting from zero each frame means released input gives no thrust, letting momentum
        // decay below.
        vel = Vector3.zero;

        if (enginesRunning == true)
        {

            vehicleHeight = activeHeight;

            if (canDriveVehicle == true)
            {

                //if manual input
                if (isAI == false)
                {
                    // Keyboard & mouse input.

                    if (Input.GetKey("w"))
                    {
                        // Assignment rather than addition, so when both W and S are held the later
                        // S check wins.
                        vel = -transform.right;
                    }
                    if (Input.GetKey("s") && animalMount == false)
                    {
                        vel = transform.right;
                    }

                    if (animalMount == false && useStrafe == true)
                    {
                        if (Input.GetKey("q"))
                        {
                            // Strafing adds a half-length sideways component on top of any thrust.
                            vel += -transform.forward * 0.5f;
                        }
                        if (Input.GetKey("e"))
                        {
                            vel += transform.forward * 0.5f;
                        }
                    }

                    if (Input.GetKey("a"))
                    {
                        // Keyboard turning runs at the full turnSpeed in degrees per second.
                        angle -= Time.deltaTime * turnSpeed;
                    }
                    if (Input.GetKey("d"))
                    {
                        angle += Time.deltaTime * turnSpeed;
                    }



                    if(player != null)
                    {

                        // Controller input.

                        bool c = false;
            c = true;


                        // With c set true just above, this branch runs only while
                        // controllerTypeManager.usingController is true.
                        if (c == false || (c == true && controllerTypeManager.usingController == true))
                        {

                            // A 0.25 deadzone each way; beyond it the turn rate scales with stick
                            // deflection, so half deflection turns at half turnSpeed.
                            if (player.GetAxis("MoveHorizontal") > 0.25f || player.GetAxis("MoveHorizontal") < -0.25f)
                            {
                                angle += Time.deltaTime * turnSpeed * player.GetAxis("MoveHorizontal");
                            }

                            // Thruster input.
                            if (player.GetButton("Shoot"))
                            {
                                // Controller thrust buttons overwrite any keyboard thrust set
                                // above.
                                vel = -transform.right;
                            }
                            if (player.GetButton("LeftShoot") && animalMount == false)
                            {
                                vel = transform.right;
                            }
                            // Strafe input.
                            if (player.GetAxis("LookHorizontal") > 0.25f || player.GetAxis("LookHorizontal") < -0.25f)
                            {
                                if (animalMount == false && useStrafe == true)
                                {
                                    // The whole of vel is scaled, thrust included: with Shoot held
                                    // and the stick at 0.5, vel becomes (-right +
                                    // 0.5·forward)·0.5, and a negative stick value also reverses
                                    // the thrust part.
                                    vel = (vel + transform.forward * 0.5f) * player.GetAxis("LookHorizontal");
                                }
                            }
                        }

                    }
                    else
                    {
                        if(Rewired.ReInput.isReady)
                        {
                            // Rewired may not have been ready at Start, so the player lookup is
                            // retried each frame until it succeeds.
                            player = ReInput.players.GetPlayer(0);
                        }

                    }


                    // Mobile input.
                    if (Input.touchCount > 0)
                    {
                        for (var i = 0; i < Input.touchCount; i++)
                        {
                            var t = Input.GetTouch(i);

                            // Left side touch steering.
                            if (t.position.x < Screen.width / 2.0f)
                            {
                                if (t.phase == TouchPhase.Began)
                                {
                                    // Began records the anchor; every later phase records the
                                    // current point.
                                    leftJoyStart = t.position;
                                }
                                else
                                {
                                    leftJoyEnd = t.position;
                                }
                                if (t.phase == TouchPhase.Ended)
                                {
                                    // Lifting the finger snaps the stick back to its anchor so it
                                    // reads as centred.
                                    leftJoyEnd = leftJoyStart;
                                }

                                // Forward thruster.
                                if (leftJoyEnd.y > leftJoyStart.y + throttleDeadzone)
                                {
                                    vel = -transform.right;
                                }
                                // Backwards thruster.
                                if (leftJoyEnd.y < leftJoyStart.y - throttleDeadzone && animalMount == false)
                                {
                                    vel = transform.right;
                                }

                                // Turn right/left.
                                if (leftJoyEnd.x > leftJoyStart.x + turnDeadzone)
                                {
                                    // Turn rate is the drag distance times moveValue minus the
                                    // deadzone, clamped to 0..turnSpeed: a 100 pixel drag with
                                    // moveValue 1 and deadzone 60 turns 40 degrees per second.
                                    float reduceTurn = leftJoyStart.x - leftJoyEnd.x;
                                    reduceTurn = Mathf.Abs((reduceTurn * optionsManager.moveValue) * 1);
                                    reduceTurn = Mathf.Clamp(reduceTurn - turnDeadzone, 0f, turnSpeed);
                                    angle += Time.deltaTime * reduceTurn;
                                }

                                if (leftJoyEnd.x < leftJoyStart.x - turnDeadzone)
                                {
                                    float reduceTurn = leftJoyStart.x - leftJoyEnd.x;
                                    reduceTurn = Mathf.Abs((reduceTurn * optionsManager.moveValue) * 1);
                                    reduceTurn = Mathf.Clamp(reduceTurn - turnDeadzone, 0f, turnSpeed);
                                    angle -= Time.deltaTime * reduceTurn;
                                }

                            }

                            // Right half of the screen is a second virtual stick used only for
                            // strafing.
                            if (t.position.x > Screen.width / 2.0f)
                            {
                                if (t.phase == TouchPhase.Began)
                                {
                                    rightJoyStart = t.position;
                                }
                                else
                                {
                                    rightJoyEnd = t.position;
                                }
                                if (t.phase == TouchPhase.Ended)
                                {
                                    rightJoyEnd = rightJoyStart;
                                }
                                // Strafe horizontal.
                                if (animalMount == false && useStrafe == true)
                                {
                                    // Right.
                                    if (rightJoyEnd.x > rightJoyStart.x + strafeDeadzone)
                                    {
                                        // Strafe amount is (drag·moveValue − deadzone)/100 clamped
                                        // to 0..1: a 110 pixel drag with moveValue 1 and deadzone
                                        // 60 gives 0.5, adding 0.25 of the forward axis.
                                        float strafe = rightJoyStart.x - rightJoyEnd.x;
                                        strafe = Mathf.Abs(strafe * optionsManager.moveValue);
                                        strafe = Mathf.Clamp(strafe - strafeDeadzone, 0f, 100) / 100;
                                        vel += transform.forward * strafe * 0.5f;
                                    }
                                    // Left.
                                    if (rightJoyEnd.x < rightJoyStart.x - strafeDeadzone)
                                    {
                                        float strafe = rightJoyStart.x - rightJoyEnd.x;
                                        strafe = Mathf.Abs(strafe * optionsManager.moveValue);
                                        strafe = Mathf.Clamp(strafe - strafeDeadzone, 0f, 100) / 100;
                                        vel += -transform.forward * strafe * 0.5f;
                                    }
                                }
                            }

                        }
                    }
                }
                // Auto pilot.
                else
                {
                    // The autopilot always thrusts at full and moves to the next node once within
                    // 12 units of the current one.
                    if (targetNode)
                    {

                        // Sets the rotation directly, which is why the angle-based rotation below
                        // is skipped for AI.
                        rotateToTarget(targetNode);

                        vel = -transform.right;

                        // If we've reached the target node then get the next target.
                        float distance = Vector3.Distance(transform.position, targetNode.position);
                        if (distance < 12.0f)
                        {
                            getNewNode();
                        }



                    }
                }
            }
        }
        else
        {
            // With engines off the vehicle sinks to the lower idle hover height.
            vehicleHeight = idleHeight;
        }



        if (player != null && enginesRunning == true)
        {
            // Cancel hands the exit to playerControls.exitVehicle unless the game is paused.
            if (player.GetButtonDown("Cancel"))
            {
                if (pauseManager.IsPaused == false)
                {
                    playerControls.player.GetComponent<playerControls>().exitVehicle();
                }
            }
        }

        // Turn this frame normalised by turnSpeed, times 50: turning right at full turnSpeed at 60
        // frames per second gives about -0.83, then smoothed into lookVel.
        float tempLookVel = (lastAngle - angle) / turnSpeed * 50.0f;

        lookVel = Mathf.Lerp(lookVel, tempLookVel, Time.deltaTime * 3.0f);

        if (controller.enabled == true)
        {
            accelMag = Mathf.Lerp(accelMag, controller.velocity.magnitude, Time.deltaTime * 2.0f);

            // Volume is the fraction of top speed, capped at the sfx option; pitch runs from 1 at
            // rest to 2 at top speed, so half speed gives pitch 1.5.
            float controllerMagnitude = Mathf.Clamp(controller.velocity.magnitude / speed, 0, optionsManager.sfxValue);
            float pitchMagnitude = Mathf.Clamp(controller.velocity.magnitude / speed, 0, 1.0f);

            moveAudioSource.volume = controllerMagnitude;
            if (usePitch == true)
            {
                moveAudioSource.pitch = 1 + pitchMagnitude;
            }
        }
        else
        {
            accelMag = Mathf.Lerp(accelMag, 0, Time.deltaTime * 4.0f);
        }



        // Shake starts above 75% of top speed and grows to full strength at top speed: at 90% the
        // strength is 0.6.
        float shakeCheck = (controller.velocity.magnitude / speed);
        if (shakeCheck > 0.75f)
        {
            float shakeStrength = (shakeCheck - 0.75f) * 4;
            shakeCounter += Time.deltaTime;
            if (shakeCounter > shakeSpeed)
            {
                shakeCounter = 0;
                setNewShakePos(shakeStrength);
            }
        }


        // Set ship rotation.

        strafeAngle = Mathf.Clamp(-(Vector3.Angle(transform.forward, vel) - 90) * 10, -1, 1) * 15;



        if (exiting == false)
        {
            if (vehicleActive == true)
            {
                if (target)
                {

                    // The rider follows the seat smoothly, pushed back along +right by a fifth of
                    // the smoothed speed, plus the shake offset.
                    target.position = Vector3.Lerp(target.position, playerPosition.position + (transform.right * accelMag * 0.2f) + shakePos, Time.deltaTime * 6.0f);

                    Vector3 t = playerPosition.localEulerAngles;

                    bool showToonShader = false;
                    showToonShader = true;

                    if (showToonShader == false)
                    {
                        target.localRotation = Quaternion.Lerp(target.localRotation, Quaternion.Euler(t.x, t.y - (lookVel * 15f), t.z), Time.deltaTime * 6.0f);
                    }
                    else
                    {
                        // The rider's yaw leans against the turn by lookVel·15 degrees.
                        target.localRotation = Quaternion.Lerp(target.localRotation, Quaternion.Euler(t.x, t.y - (lookVel * 15f), t.z), Time.deltaTime * 3.0f);
                    }
                }
            }
        }
        else
        {
            // During exit, movement input is dropped so the vehicle coasts while the rider slides
            // out.
            vel = Vector3.zero;
        }

        if (vehicleActive == false)
        {
            vel = Vector3.zero;
        }


        // Casts along the vehicle's own down axis; if nothing on layerMask is hit, height is left
        // unchanged this frame.
        if (Physics.Raycast(transform.position, - transform.up, out RaycastHit terrainHit, Mathf.Infinity, layerMask))
        {


            float lowerCheck = terrainHit.point.y;

            bool customClamp = false;

            // In water the fixed floor replaces the ground height, and holds the vehicle up even
            // when the ground is beyond heightCheck.
            if(yClamp> -9999.0f)
            {
                lowerCheck = yClamp;
                customClamp = true;
            }

            if (terrainHit.distance < heightCheck || customClamp == true)
            {

                // Any vertical speed below 0.1, including a fall, is dropped to zero and height
                // eases toward floor plus hover height; an upward speed is first decayed at rate
                // 8.
                if (gravity < 0.1f)
                {
                    gravity = 0;
                    transform.position = new Vector3(transform.position.x, Mathf.Lerp(transform.position.y, lowerCheck + vehicleHeight, Time.deltaTime * heightChangeSpeed), transform.position.z);
                }
                else
                {
                    gravity = Mathf.Lerp(gravity, 0, Time.deltaTime * 8);
                    transform.position += new Vector3(0, gravity * Time.deltaTime, 0);
                }

                inAir = false;


            }
            else
            {
                // Nothing within heightCheck below, so the vehicle falls, gaining 15 units per
                // second of downward speed each second.
                inAir = true;

                gravity -= Time.deltaTime * 15;
                transform.position += new Vector3(0, gravity * Time.deltaTime, 0);
            }
        }



        // The angle to +right maps thrust along -right to +1 and along +right to −1; a vel within
        // 45 degrees of sideways rounds to 0 and adds no forward acceleration.
        forwardMomentum += acceleration * Mathf.Round((Vector3.Angle(transform.right, vel) - 90) / 90) * Time.deltaTime;
        // Strafing toward +forward gives a negative value here, which the Move call below turns
        // back into motion along +forward.
        strafeMomentum += acceleration * (Mathf.Clamp((Vector3.Angle(transform.forward, vel) - 90) / 45, -1, 1)) * Time.deltaTime;

        // Momentum eases to zero only when the input is within about 9 degrees of perpendicular to
        // that axis; forward decays at slowDown, strafe at acceleration.
        if (Mathf.Abs((Vector3.Angle(transform.right, vel) - 90) / 90) < 0.1f)
        {
            forwardMomentum = Mathf.Lerp(forwardMomentum, 0.0f, Time.deltaTime * slowDown);
        }
        if (Mathf.Abs((Vector3.Angle(transform.forward, vel) - 90) / 90) < 0.1f)
        {
            strafeMomentum = Mathf.Lerp(strafeMomentum, 0.0f, Time.deltaTime * acceleration);
        }


        forwardMomentum = Mathf.Clamp(forwardMomentum, -speed, speed);
        strafeMomentum = Mathf.Clamp(strafeMomentum, -speed / 1.5f, speed / 1.5f);


        if (isAI == false)
        {
            // Non-AI vehicles ease toward the wanted yaw at turnAcceleration.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, angle, 0), Time.deltaTime * turnAcceleration);
        }
        // yChild leans by the strafe bank minus the turn lean.
        yChild.localRotation = Quaternion.Lerp(yChild.localRotation, Quaternion.Euler(strafeAngle - (lookVel * 15f), 0, 0), Time.deltaTime * turnAcceleration);

        if (exiting == false)
        {
            // While exiting, the heading snaps to the facing at rate 20 instead of drifting.
            shipVelocity = Vector3.Lerp(shipVelocity, -transform.right, Time.deltaTime * drift);
        }
        else
        {
            shipVelocity = Vector3.Lerp(shipVelocity, -transform.right, Time.deltaTime * 20);
        }

        waterSpeed = Mathf.Lerp(waterSpeed, targetWater, Time.deltaTime * 3.0f);
        if(controller.enabled == true)
        {
            lastVel = controller.velocity.magnitude;
            // shipVelocity is a lerp between unit vectors and can be shorter than 1 mid-turn,
            // which slows forward travel until the heading catches up; both parts are scaled by
            // waterSpeed.
            controller.Move(shipVelocity * Time.deltaTime * (forwardMomentum) * waterSpeed - (transform.forward * (strafeMomentum) * Time.deltaTime * waterSpeed));
        }




        rotateToSlope();

        // Exit vehicle with Spacebar. Cheat for testing.

        if(Input.GetKeyDown(KeyCode.Space))
        {
            playerControls.player.GetComponent<playerControls>().exitVehicle();
        }
    }






    void rotateToTarget(Transform node)
    {

        // Only the vehicle's height is flattened, but just the yaw of the resulting look rotation
        // is used.
        Vector3 pos = new Vector3(transform.position.x, 0, transform.position.z);

        Vector3 relativePos2 = (node.position - pos).normalized;

        lookRot = Quaternion.Euler(0, 0, 0);
        if (relativePos2 != Vector3.zero)
        {
            lookRot = Quaternion.LookRotation(relativePos2);
        }


        // Adds 90 degrees so that -right, the vehicle's forward, points at the node.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, lookRot.eulerAngles.y + 90, 0), Time.fixedDeltaTime * (turnSpeed / 50.0f));
    }





    public void setNewShakePos(float i)
    {
        float strength = shakeIntensity;
        // Each axis is uniform in ±shakeIntensity·i: with 0.33 and strength 0.6, up to ±0.198
        // units.
        shakePos = new Vector3(Random.Range(-strength * i, strength * i), Random.Range(-strength * i, strength * i), Random.Range(-strength * i, strength * i));
    }



    public void playerEnter()
    {
        // A destroyed vehicle cannot be entered.
        if(destroyed == true)
        {
            return;
        }



        if (isAI == false)
        {

            // Locks the player in for the race when this vehicle starts one.
            if(startRaceOnEnter == true)
            {
                playerControls.player.GetComponent<playerControls>().canExitVehicle = false;
            }

            // Needs engines fully stopped and no rider; enginesRunning stays true until
            // stopEngines finishes, so entering during spin-down is ignored.
            if (enginesRunning == false && !target)
            {
                // enterParticle must be assigned; it is hidden while the vehicle is in use.
                enterParticle.SetActive(false);
                // The static playerControls.player becomes the rider, is told of the vehicle and
                // is parented under it.
                target = playerControls.player.transform;
                target.GetComponent<playerControls>().enteredVehicle(this);
                target.transform.parent = transform;
                vehicleActive = true;

                if(exhaust)
                exhaust.Play();

                if (playerModel)
                {
                    playerModel.SetActive(true);
                }
                StartCoroutine(startEngines());
            }
        }
        else
        {
            // AI vehicles start without a rider, so target stays null.
            if (enginesRunning == false)
            {
                enterParticle.SetActive(false);
                vehicleActive = true;

                if (exhaust)
                    exhaust.Play();

                if (playerModel)
                {
                    playerModel.SetActive(true);
                }
                StartCoroutine(startEngines());
            }
        }
    }

    public void forcePlayerExit()
    {
        // Clearing target first makes doExit skip sliding the rider out and skip
        // finishVehicleExit.
        target = null;
        exiting = true;
        StartCoroutine(doExit(false));
    }

    public void playerExit()
    {
        // Keeps target so doExit slides the rider to the exit point and then unparents it.
        exiting = true;
        StartCoroutine(doExit(true));
    }

    public float getMagnitude()
    {
        // Reports zero while the controller is disabled, that is, whenever the engines are not
        // running.
        if(controller.enabled == true)
        return controller.velocity.magnitude;

        return 0;
    }


    IEnumerator startEngines()
    {

        if(isAI == false)
        engineAudioSource.Play();

        float t = 0;
        // Pitch ramps from 0 to 1 over about one second; AI vehicles ramp the pitch without
        // playing the clip.
        while (t < 1)
        {
            t += Time.deltaTime;
            if (usePitch == true)
            {
                engineAudioSource.pitch = t;
            }
            yield return new WaitForEndOfFrame();
        }

        if (usePitch == true)
        {
            engineAudioSource.pitch = 1;
        }

        // Driving becomes possible only here, after the spin-up.
        controller.enabled = true;
        enginesRunning = true;

        // Only a player-driven vehicle with startRaceOnEnter starts the race.
        if(isAI == false && startRaceOnEnter == true)
        {
            if(targetRaceManager)
            {
                targetRaceManager.startRace();
            }
        }
    }

    IEnumerator stopEngines()
    {
        float t = 1;
        // Mirror of startEngines: pitch falls from 1 to 0 over about one second before the
        // controller is disabled.
        while (t > 0)
        {
            t -= Time.deltaTime;
            if (usePitch == true)
            {
                engineAudioSource.pitch = t;
            }
            yield return new WaitForEndOfFrame();
        }

        if (usePitch == true)
        {
            engineAudioSource.pitch = 0;
        }

        engineAudioSource.Stop();
        enginesRunning = false;
        controller.enabled = false;
        moveAudioSource.volume = 0;

        if(destroyed == false)
        {
            // Shows enterParticle again unless the vehicle was destroyed.
            enterParticle.SetActive(true);
        }

    }




    IEnumerator doExit(bool affectPlayer)
    {

        if (target)
        {
            float t = 0;
            while (t < 1)
            {
                // Sliding out takes about a third of a second, lerping from the vehicle's origin
                // to playerExitPosition.
                t += Time.deltaTime * 3;
                target.transform.position = Vector3.Lerp(transform.position, playerExitPosition.position, t);
                yield return new WaitForEndOfFrame();
            }

            if (affectPlayer)
            {

                // target is checked again because forcePlayerExit may have cleared it during the
                // slide.
                if (target)
                {
                    target.transform.parent = null;
                    playerControls.player.GetComponent<playerControls>().finishVehicleExit();
                }
            }

        }

        if (playerModel)
        {
            playerModel.SetActive(false);
        }

        if (exhaust)
            exhaust.Stop();

        target = null;
        vehicleActive = false;

        exiting = false;



        // Engines spin down only after the rider state is cleared.
        StartCoroutine(stopEngines());
    }



    void OnControllerColliderHit(ControllerColliderHit hit)
    {

        //if not NPC or enemy
        if (hit.transform.tag != "Enemy" && hit.transform.tag != "Creature")
        {
            // Only a hit whose flags are exactly Sides counts, so a side hit while grounded with
            // Below set is skipped.
            if (controller.collisionFlags == CollisionFlags.Sides)
            {
                Vector3 dirCheck = (transform.position - hit.point).normalized;

                // Angle between +right, the vehicle's rear, and the direction from the hit to the
                // vehicle.
                float angleCheck = Vector3.Angle(transform.right, dirCheck);

                // Straight collision.
                if (angleCheck < 45 || angleCheck > 90)
                {

                    // Feedback only above an eighth of top speed; forward momentum halves either
                    // way.
                    if (controller.velocity.magnitude > speed / 8)
                    {
                        doCollisionSound();
                        doCollisionParticle(hit.point);
                    }

                    forwardMomentum = forwardMomentum / 2;
                }
                // Side collision.
                else
                {

                    // Side feedback needs real sideways momentum and a speed under top speed
                    // divided by 1.8.
                    if (Mathf.Abs(strafeMomentum) > 5)
                    {
                        if (controller.velocity.magnitude < (speed / 1.8f))
                        {
                            Debug.Log(hit.transform.tag, hit.transform);
                            doCollisionSound();
                            doCollisionParticle(hit.point);
                        }
                    }

                    // Sideways momentum is cut almost to zero.
                    strafeMomentum = 0.01f;

                }

            }
        }


    }

    void doCollisionSound()
    {
        // Playing the sound starts a 0.1 second lockout so repeated hits do not stack clips.
        if (useCollisionSound == true)
        {
            engineAudioSource.PlayOneShot(collisionSound);
            StartCoroutine(resetCollisionSound());
        }
    }

    void doCollisionParticle(Vector3 pos)
    {

        // One shared particle system is moved to the hit and restarted.
        collisionParticle.transform.position = pos;

        collisionParticle.Stop();
        collisionParticle.Play();
    }


    IEnumerator resetCollisionSound()
    {
        useCollisionSound = false;
        yield return new WaitForSeconds(0.1f);
        useCollisionSound = true;
    }



    public void setToAI()
    {
        // Turning rate becomes twice the top speed, for example 80 for a speed of 40.
        turnSpeed = speed * 2;
        isAI = true;

        getNewNode();

        playerEnter();
    }





    void rotateToSlope()
    {



        // Casts straight down in world space, unlike the hover ray.
        if (Physics.Raycast(transform.position, -Vector3.up, out RaycastHit slopeHit, Mathf.Infinity, layerMask))
        {
            normal = Quaternion.FromToRotation(gimbal.transform.up, slopeHit.normal);
        }

        float xCheck = normal.eulerAngles.x;
        float zCheck = normal.eulerAngles.z;

        // Euler values wrap to 0–360, so each fold keeps tilt within 45 degrees either way of
        // level.
        if (xCheck < 180)
        {
            xCheck = Mathf.Clamp(xCheck, -0.01f, 45);
        }
        else
        {
            xCheck = Mathf.Clamp(xCheck, 315, 360.01f);
        }

        if (zCheck < 180)
        {
            zCheck = Mathf.Clamp(zCheck, -0.01f, 45);
        }
        else
        {
            zCheck = Mathf.Clamp(zCheck, 315, 360.01f);
        }

        // In the air the gimbal levels out.
        if (inAir == true)
        {
            xCheck = 0;
            zCheck = 0;
        }


        gimbal.rotation = Quaternion.Slerp(gimbal.rotation, Quaternion.Euler(xCheck, 0, zCheck), Time.deltaTime * slopeSpeed);
        // The gimbal's world yaw is forced to zero, and vehicleModel's local yaw is set to the
        // vehicle's world yaw.
        gimbal.rotation = Quaternion.Euler(gimbal.eulerAngles.x, 0, gimbal.eulerAngles.z);

        vehicleModel.localRotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
    }


    public void enteredWater()
    {
        // An animal mount moves at half speed in water.
        if(animalMount == true)
        {
            targetWater = 0.5f;
        }

        // Fixes the floor so the running hover target sits 0.5 below the entry height: at y 10
        // with activeHeight 2.5 the floor is 7 and the hover height 9.5.
        yClamp = transform.position.y - activeHeight - 0.5f;


        if(enemyAnim)
        {
            enemyAnim.setWaterState(true);
        }

    }

    public void exitedWater()
    {
        // Restores full speed and removes the water floor.
        targetWater = 1.0f;
        yClamp = -10000.0f;

        if (enemyAnim)
        {
            enemyAnim.setWaterState(false);
        }
    }

    public void vehicleDestroyed()
    {
        // Stops driving input and, through destroyed, blocks re-entry and the enterParticle.
        canDriveVehicle = false;

        destroyed = true;
    }
}
