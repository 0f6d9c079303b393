using UnityEngine;
using System.Collections;

public class PlayerControl : Singleton<PlayerControl> {
    public enum Foot { Right, Left, Any };
    public enum PerformPhase { Waiting, Starting, FalseStart, Performing, Finished, Ragdoll };

	[HideInInspector]
	public bool facingRight = true;			// For determining which way the player is currently facing.
	[HideInInspector]
	public bool jump = false;				// Condition for whether the player should jump.
	public float jumpStartTime;				// When the last jump was started

	public float startForce = 130f; 		// Force that will move the player when first started. Cannot be applied every frame because player would stay stopped when button is pressed and held.
	public float moveForce = 365f;			// Amount of force added to move the player left and right.
	public float jumpUpVelocity = 10f;		// Upwards velocity set when starting a jump
	public float jumpStartForce = 130f;	    // Force that will start a jump. Note that it will not keep the player in the air.
	public float jumpContinueForce = 130f;	 // Force that will continue moving player up during the jump, so that jump time can be controlled by player.
	public float maxSpeed = 5f;				// The fastest the player can travel in the x axis.
	public float runAnimationCycleMeters = 1f; // the player takes a step with every N meters, where N is this property
	private Foot nextEffortFoot = Foot.Any;  // Which foot should be tapped next
	public Animator runAnimator = null;     // Animation controller for running animation
	public Animator jumpAnimator;           // Animation controller for jump animation
	public GameObject aimVisualization;     // The object for aiming visualization
	public GameObject throwVisualization;   // The object for throwing visualization
	public GameObject kickVisualization;    // The object for kick visualization
    public GameObject getReadyVisualization; // Visualization of "Get Ready" phase
    public GameObject startRunVisualization; // Visualization of runner getting off the starting block
	public AudioClip[] loudStepSounds;      // Array of sounds to be played when planting a foot
	public AudioClip[] silentStepSounds;    // Array of sounds to be played when planting a foot in silent mode
	public AudioClip[] slidingSounds;       // Array of sounds to be played if running surface causes sliding
	public float startShotWaitTimeMin = 1.5f; // Shortest possible delay until start shot is played
	public float startShotWaitTimeMax = 2.5f; // Longest possible delay until start shot is played
	private int crashedHurdleCount = 0; 		// count of hurdles crashed by player
	public GameObject lastCrashedHurdle = null; // last hurdle crashed
	public AudioClip[] hurdleCrashSounds;	// Sounds when crashing to a hurdle
	public AudioClip[] hurdleSwipeSounds;	// Sounds when crashing to a hurdle
	public AudioClip[] jumpGrunts;			// Sounds when making the jump
	public AudioClip[] kickGrunts;			// Sounds played when kicking the hurdle
	public AudioClip[] throwGrunts;			// Sounds when aiming the javelin
	public AudioClip[] fallGrunts;			// Sounds when falling
	public AudioClip[] readySounds;			// Sounds when running and flying to your feets
	public AudioClip[] setSounds;			// Sounds when starting motion
	public AudioClip[] startShotSounds;	    // Sounds when shooting a shot
	private bool startShotDone = false;     // Tells if the start shot has been played this time
	private float startTime = 0f;			// When the starting of the run was detected (first tap)
	private float startShotTime = 0f;			// When the start shot is played
	public GameObject throwStartLine = null; // The spear needs to cross this line to start throwing
	public GameObject throwLine = null;    // Throw limit
	public tk2dUIItem rightStepButton = null; // Rightmost touchcontrol button
	public tk2dUIItem leftStepButton = null; // Leftmost touchcontrol button
	public tk2dUIItem jumpButton = null;     // The jump button
	public tk2dSprite rightStepButtonSprite = null; // Rightmost touchcontrol button sprite
	public tk2dSprite leftStepButtonSprite = null; // Leftmost touchcontrol button sprite
	public tk2dSprite jumpButtonSprite = null;   // The jump button sprite
	private bool newJumpButtonPress = false; // After releasing and pressing jump button; Set to false to disable jumping until jump button is released
	private bool jumpButtonPressed = false;  // If jump button is currently pressed (by touch control or keyboard)
	private bool rightStepButtonPressed = false; // If right button is pressed
	private bool leftStepButtonPressed = false; // If left button is pressed
	private float runStartTime = 0;         // When the running motion was started (first step taken)
	private float currentRunSpeed = 0;       // Current speed of running, in meters per second
	public float hyperThrowVelocityLimit = 33f; // Threshold for getting HYPER score.
	public float superThrowVelocityLimit = 25f; // Threshold for getting SUPER score.
	public float fairThrowVelocityLimit = 17.5f; // Threshold for getting FAIR score.
	private bool throwButtonGray = true;    // If the throw button is in gray (disabled) state
	Vector2 lastStepButtonPressPosition = Vector2.zero; // position of the last pressed run button
	private float throwAimError = 0;        // The current offset of throw aiming in degrees
	private bool simulateJump = false;         // Launch a jump from LateUpdate
	private bool simulateKick = false;		   // Launch a kick from LateUpdate
	private bool simulateThrow = false;        // Launch a throw from LateUpdate
	public float alltimeBestResult = 0;	// Best time in seconds of all time, update this after each run
	public float kickMinXForce = 50;		// How hard kicks hurdle horizontally?
	public float kickMaxXForce = 100;		// How hard kicks hurdle horizontally?
	public float kickMinYForce = 50;		// How hard kicks hurdle vertically?
	public float kickMaxYForce = 100;		// How hard kicks hurdle vertically?
	public float[] superSkillDistances = null; // Array for organizing superSkill profile
	public float superSkill = 0;            // Achievement of the player
	public RagdollController ragdollController;	// Controller for ragdoll physics
	private GameObject gameMenuButton = null; // The game menu button at the top right corner
	private PerformPhase currentPerformPhase = PerformPhase.Waiting; // Which phase of competition the player is in
	private GameObject nextHurdle = null;    // The hurdle closest in front of the player
void Awake() {
        superSkillDistances = new float[7];
        for (int i = 0; i < superSkillDistances.Length; i++) {
            superSkillDistances[i] = 0;
        }
		// Setting up references.
		groundCheck = transform.Find("groundCheck");
		previousPosition = transform.position;
		lastStepSoundPlayTime = 0;
		runAnimator.speed = 0f;
        jumpButtonPressed = false;
        rightStepButtonPressed = false;
        leftStepButtonPressed = false;
	}

    void Start() {
        StartCoroutine(InitializeSelf());
    }

    private IEnumerator InitializeSelf() {
        // wait until run buttons have been created. They are specific to each track
        while (GameObject.Find("RunRightFootButton") == null) { yield return true; }
        rightStepButton = GameObject.Find("RunRightFootButton").GetComponent<tk2dUIItem>();
        while (GameObject.Find("RunLeftFootButton") == null) { yield return true; }
        leftStepButton = GameObject.Find("RunLeftFootButton").GetComponent<tk2dUIItem>();
        while (GameObject.Find("ThrowButton") == null) { yield return true; }
        jumpButton = GameObject.Find("ThrowButton").GetComponent<tk2dUIItem>();
        rightStepButtonSprite = rightStepButton.GetComponentInChildren<tk2dSprite>();
        leftStepButtonSprite = leftStepButton.GetComponentInChildren<tk2dSprite>();
        jumpButtonSprite = jumpButton.GetComponentInChildren<tk2dSprite>();

        jumpButton.OnDown += OnJumpButtonDown;
        jumpButton.OnRelease += OnJumpButtonReleased;
        rightStepButton.OnDown += OnRightStepButtonDown;
        leftStepButton.OnDown += OnLeftStepButtonDown;

        jumpButtonSprite.color = Singleton<GameManager>.Instance.disabledButtonColor;
        rightStepButtonSprite.color = Singleton<GameManager>.Instance.disabledButtonColor;
        leftStepButtonSprite.color = Singleton<GameManager>.Instance.disabledButtonColor;
        throwButtonGray = true;

        while (GameObject.Find("GameMenuButton") == null) { yield return true; }
        gameMenuButton = GameObject.Find("GameMenuButton");

        // On the first performance the jump and kick visuals are shown for one frame so they can
        // be prepared, then hidden again.
        if (Singleton<GameManager>.Instance.GetPerformanceNumber() == 0) { 
            // while cooking, see visualizations to be able to draw them properly. Then disable them until starting.
            jumpAnimator.gameObject.SetActive(true);
            kickVisualization.SetActive(true);
            StartCoroutine(DisableCookingVisualizations());
        }
    }

    private IEnumerator DisableCookingVisualizations() {
        yield return new WaitForEndOfFrame();
        jumpAnimator.gameObject.SetActive(false);
        kickVisualization.SetActive(false);
    }

    public float GetCurrentRunSpeed() {
        return currentRunSpeed;
    }

    public PerformPhase GetCurrentPerformPhase() {
        return currentPerformPhase;
    }

    public float GetStartTime() {
        return startTime;
    }

    public float GetStartShotTime() {
        return startShotTime;
    }

    public void OnReadyTapReceived(){
        currentPerformPhase = PerformPhase.Starting;
        startTime = Time.time;
        // The start shot comes at a random moment between the min and max delays after the ready
        // tap.
        startShotTime = Time.time + Random.Range(startShotWaitTimeMin, startShotWaitTimeMax);
        runAnimator.gameObject.SetActive(false);
        getReadyVisualization.gameObject.SetActive(true);
        rightStepButtonSprite.color = Singleton<GameManager>.Instance.enabledButtonColor;
        leftStepButtonSprite.color = Singleton<GameManager>.Instance.enabledButtonColor;

        Singleton<GameManager>.Instance.DisableHelpButtons();
        Singleton<GameManager>.Instance.EnableRestartButton();
    }

    private void OnJumpButtonDown() {
        // While controls are being adjusted, presses do nothing.
        if (Singleton<GameManager>.Instance.adjustingControls) return;
        // Any button in the waiting phase is the ready tap; jump presses are ignored until running
        // starts.
        if (currentPerformPhase == PerformPhase.Waiting) {
            OnReadyTapReceived();
            return;
        } else if (currentPerformPhase == PerformPhase.Starting) {
            return;
        }
        jumpButtonPressed = true;
        newJumpButtonPress = true;
    }

    // during this time, no running can be done to avoid false starts
    public float GetReadyDuration(){
        return 1.5f;
    }

    private void OnJumpButtonReleased() {
        if (Singleton<GameManager>.Instance.adjustingControls) return;
        if (currentPerformPhase == PerformPhase.Waiting) {
            OnReadyTapReceived();
            return;
        } else if (currentPerformPhase == PerformPhase.Starting) {
            return;
        }
        // Only the pressed look is reset; a gray or disabled color is left alone.
        if (jumpButtonSprite.color == Singleton<GameManager>.Instance.selectedButtonColor) {
            jumpButtonSprite.color = Singleton<GameManager>.Instance.enabledButtonColor;
        }
        jumpButtonPressed = false;
        newJumpButtonPress = false;
    }

    private void OnRightStepButtonDown() {
        if (Singleton<GameManager>.Instance.adjustingControls) return;
        if (currentPerformPhase == PerformPhase.Waiting) {
            OnReadyTapReceived();
            return;
        } else if (currentPerformPhase == PerformPhase.Starting) {
            // For the first GetReadyDuration seconds after the ready tap, steps are ignored, so
            // the player cannot start during the get ready pose.
            if (Time.time - GetStartTime() < GetReadyDuration()) return;
        }
        rightStepButtonPressed = true;
        lastStepButtonPressPosition = rightStepButton.Touch.position;
    }

    private void OnLeftStepButtonDown() {
        if (Singleton<GameManager>.Instance.adjustingControls) return;
        if (currentPerformPhase == PerformPhase.Waiting) {
            OnReadyTapReceived();
            return;
        } else if (currentPerformPhase == PerformPhase.Starting) {
            if (Time.time - GetStartTime() < GetReadyDuration()) return;
        }
        leftStepButtonPressed = true;
        lastStepButtonPressPosition = leftStepButton.Touch.position;
    }

    public void UpdateSuperSkill() {
        float s = 0f;
        if (alltimeBestResult > 0) {
            // Each result under 20 adds ten points per second below it: a best of 15 adds 50. Zero
            // entries are skipped as not yet set.
            float dif = 10 * (20.0f - alltimeBestResult);
            s += Mathf.Max(0, dif);
        }
        for (int i = 0; i < superSkillDistances.Length; i++) {	// going through all superSkillDistances
            if (superSkillDistances[i] > 0) {
                float difR = 10 * (20.0f - superSkillDistances[i]);
                if (difR > 0) {
                    s += difR;
                }
            }
        }
        superSkill = Mathf.Max(s,0f);
    }

    // Update is called once per frame
    void Update() {
	    // A zero delta time means the game is paused; skipping keeps key presses and landing
	    // checks from running while frozen.
	    if (Time.deltaTime == 0) return;
        if (Input.GetKeyDown(KeyCode.RightArrow)) {
            SimulateButtonPress(rightStepButton);
        } else if (Input.GetKeyUp(KeyCode.RightArrow)) {
            SimulateButtonRelease(rightStepButton);
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            SimulateButtonPress(leftStepButton);
        } else if (Input.GetKeyUp(KeyCode.LeftArrow)) {
            SimulateButtonRelease(leftStepButton);
        }

        if (Input.GetKeyDown(KeyCode.Space)) {
            SimulateButtonPress(jumpButton);
        } else if (Input.GetKeyUp(KeyCode.Space)) {
            SimulateButtonRelease(jumpButton);
        }

        // Escape opens the game menu or restarts the game
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (currentPerformPhase == PerformPhase.Waiting && !Singleton<GameManager>.Instance.IsHelpOn()) {
                Singleton<GameManager>.Instance.EnableGameMenuWindow();
            } else {
                Singleton<GameManager>.Instance.RestartNow();
            }
        }

        // test if grounded by distance since jump
        bool wasGrounded = grounded;
        // Landing is inferred from time and height rather than contact: at least 0.5 s after
        // takeoff and at or below 0.25 in height.
        if (!grounded) {
            grounded = (Time.time - jumpStartTime > 0.5f && transform.position.y <= 0.25f);
            // if we for some reason remain in the air but the time since start of jump is long, something must be wrong -> allow to land
            if (!grounded && Time.time - jumpStartTime > 0.9f) {
                Debug.LogError("PlayerControl::Update - long time since jump and not grounded -> changed grounded to true. t=" + Time.time + ",jst=" + jumpStartTime + ",pos.y=" + transform.position.y);
                grounded = true;
            }
        }

        // Runs only on the frame the player goes from air to ground.
        if (wasGrounded != grounded && grounded) {
            // just landed after a motion
            groundedPosition = transform.position;
            BoxCollider2D collider = (BoxCollider2D)collider2D;
            // Restores the running collider offset that the jump code shifts while airborne.
            collider.center = new Vector2(-0.2f, 1);
            groundedTime = Time.time;
            // Within the first 0.33 s of running the start animation is still shown, so the run
            // animation is not switched on here.
            if (runStartTime != 0 && Time.time - runStartTime > 0.33f) {
                // running
                if (!kickVisualization.activeInHierarchy) {
                    runAnimator.gameObject.SetActive(true);
                    jumpAnimator.gameObject.SetActive(false);
                    kickVisualization.SetActive(false);
                }
            }
        }

        // During a jump the body collider follows a child of the jump animation, so hurdle hits
        // match the drawn pose.
        if (!grounded && jumpAnimator.gameObject.activeInHierarchy) {
            // defining the protruding collider position for the jump
            Transform moveTransform = jumpAnimator.transform.FindChild("ColliderMoveTransform");
            Vector2 protrudePosition = moveTransform.localPosition;
            protrudePosition.x = -0.2f;
            protrudePosition.y += 1;
            BoxCollider2D collider = (BoxCollider2D)collider2D;
            collider.center = protrudePosition;
            Transform prot = transform.Find("ProtrudingCollider");
            prot.localPosition = moveTransform.localPosition;
        }

        if (currentPerformPhase == PerformPhase.Starting) {
            UpdateStarting();
        } else if (currentPerformPhase == PerformPhase.FalseStart) {
            UpdateFalseStarted();
        } else if (currentPerformPhase == PerformPhase.Performing) {
            UpdateRunning();
        }

        // Crossing the finish line ends the run exactly once because the phase check blocks
        // repeats.
        if (transform.position.x > Singleton<GameManager>.Instance.finishLine.transform.position.x
            && currentPerformPhase != PerformPhase.Finished) {
            currentPerformPhase = PerformPhase.Finished;
            Singleton<GameManager>.Instance.DisableRestartButton();
            float score = Singleton<Score>.Instance.score;
            GA.API.Design.NewEvent("Run:Finished", score);
            if (Singleton<GameManager>.Instance.IsHelpOn()) {
                StartCoroutine(Singleton<GameManager>.Instance.ReloadGame(false));
            } else {
                Singleton<GameManager>.Instance.DelayedEnableResultWindow();
            }
        }
    }

    private void UpdateFalseStarted() {
        if (Time.time >= startShotTime && !startShotDone) {
            startShotDone = true;
            AudioSource.PlayClipAtPoint(STools.RandomSelect<AudioClip>(startShotSounds), transform.position);
        }
    }

    private void UpdateStarting() {
        if (Time.time >= startShotTime && !startShotDone) {
            startShotDone = true;
            AudioSource.PlayClipAtPoint(STools.RandomSelect<AudioClip>(startShotSounds), transform.position);
        }
        // The run animator speed only becomes nonzero once a step has moved the player, so this
        // waits for the first real step.
        if (runAnimator.speed == 0) return; // user has not started yet to continuously tapping button

        currentPerformPhase = PerformPhase.Performing;
        // Reaction time is negative when the step came before the shot.
        Singleton<GameManager>.Instance.GetCurrentPerformanceRecord().reactionTime = Time.time - startShotTime;
        jumpButtonPressed = false;
        newJumpButtonPress = false;
        // A step before the shot is a false start: the shot plays now, a second shot follows in
        // 0.4 s, and the game restarts in 3 s.
        if (!startShotDone) {
            // user tapped buttons too early -> false start
            AudioSource.PlayClipAtPoint(STools.RandomSelect<AudioClip>(startShotSounds), transform.position);
            currentPerformPhase = PerformPhase.FalseStart;
            startShotTime = Time.time + 0.4f;
            Singleton<GameManager>.Instance.DelayedRestart(3.0f);
        }
        getReadyVisualization.SetActive(false);
        startRunVisualization.SetActive(true);
        Invoke("EnableRunVisualization", 0.33f);
    }

    private void EnableRunVisualization() {
        startRunVisualization.SetActive(false);
        runAnimator.gameObject.SetActive(true);
    }

    private void UpdateRunning() {
        float hurdleDistance = 0f;
        // after passing a hurdle that was previously the target hurdle, no next hurdle is defined
        if (nextHurdle != null) {
            // A hurdle whose x is behind the player is dropped even if it is still standing.
            if (nextHurdle.transform.position.x < this.transform.position.x) { // hurdle already passed
                nextHurdle = null;
            } else {
                hurdleDistance = (nextHurdle.transform.position - transform.position).magnitude;
            }
        }
        // option to define next hurdle among a set of multiple hurdles
        GameObject[] hurdles = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject hurdle in hurdles) {
            if (hurdle.transform.position.x > this.transform.position.x && hurdle.collider2D.enabled) {
                if (nextHurdle == null || hurdle.transform.position.x < nextHurdle.transform.position.x) {
                    nextHurdle = hurdle;
                    hurdleDistance = (nextHurdle.transform.position - transform.position).magnitude;
                }
            }
        }
        if (!Singleton<GameManager>.Instance.adjustingControls && newJumpButtonPress && grounded) {
            newJumpButtonPress = false; // one tap contains only one jump
            jumpButtonSprite.color = Singleton<GameManager>.Instance.selectedButtonColor;
            PerformanceRecord record = Singleton<GameManager>.Instance.GetCurrentPerformanceRecord();
            // A jump press within one unit of a standing hurdle becomes a kick instead of a jump.
            if (nextHurdle != null && hurdleDistance < 1) {
                simulateKick = true;  //launch a kick from LateUpdate
                runAnimator.gameObject.SetActive(false);
                jumpAnimator.gameObject.SetActive(false);
                kickVisualization.SetActive(true);
                // Grunt volume grows with speed and tops out at 0.8 from about 7.2 m/s.
                AudioSource.PlayClipAtPoint(STools.RandomSelect<AudioClip>(kickGrunts), transform.position, Mathf.Min(0.8f, rigidbody2D.velocity.magnitude / 9.0f));
                AudioSource.PlayClipAtPoint(STools.RandomSelect<AudioClip>(hurdleCrashSounds), transform.position, 1.0f);
                Invoke("DisableKickVisualization", 0.3f);
            } else if (!kickVisualization.activeInHierarchy) {
                simulateJump = true;  //launch a jump from LateUpdate
                jumpAnimator.gameObject.SetActive(true);
                runAnimator.gameObject.SetActive(false);
                kickVisualization.SetActive(false);
                AudioSource.PlayClipAtPoint(STools.RandomSelect<AudioClip>(jumpGrunts), transform.position, 1.0f);
            }
        }
    }

    private void DisableKickVisualization() {
        if (runAnimator) {
            runAnimator.gameObject.SetActive(true);
        }
        if (kickVisualization) {
            kickVisualization.SetActive(false);
        }
    }

    void OnCollisionEnter2D(Collision2D coll) {
        if (coll.gameObject.tag == "Enemy") {
            foreach (ContactPoint2D contact in coll.contacts) {
                // Only hits from the front count, with a normal pointing mostly backwards; the
                // same hurdle is counted once.
                if (contact.normal.x < -0.6 && lastCrashedHurdle != coll.gameObject) {
                    float animTime = 0;
                    if (jumpAnimator.gameObject.activeInHierarchy) {
                        animTime = jumpAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    }
                    Singleton<GameManager>.Instance.GetCurrentPerformanceRecord().crashedHurdles.Add(coll.gameObject.transform.position, animTime);
                    AudioSource.PlayClipAtPoint(STools.RandomSelect<AudioClip>(hurdleCrashSounds), transform.position, Mathf.Min(0.8f, rigidbody2D.velocity.magnitude / 9.0f));
                    lastCrashedHurdle = coll.gameObject;
                    // The hurdle collider is turned off 0.1 s later so the runner passes through
                    // instead of being held back.
                    Invoke("DisableLastCrashedHurdleCollisions", 0.1f);
                    crashedHurdleCount = crashedHurdleCount + 1;
                    // From the second crash on, each crash has about a 19 percent chance of a
                    // ragdoll fall, since Range(0, 100) returns 0 to 99.
                    if (crashedHurdleCount > 1 &&  Random.Range(0, 100) > 80) {
                        EnableRagdoll();
                    }
                }
            }
        }
    }

    private void EnableRagdoll() {
        ragdollController.gameObject.SetActive(true);
        // The ragdoll appears 1.5 units above the runner and takes over the runner's velocity,
        // scaled 1.2 to 2.35 times.
        ragdollController.gameObject.transform.position = transform.position + new Vector3(0, 1.5f, 0);
        float velocityMultiplier = Random.Range(1.2f, 2.35f);
        Rigidbody2D[] rigidBodies = ragdollController.transform.GetComponentsInChildren<Rigidbody2D>();
        foreach (Rigidbody2D rigidBody in rigidBodies) {
            // Lower inertia makes the limbs spin more readily when they tumble.
            rigidBody.inertia = rigidBody.inertia / 5;
        }
        ragdollController.body.velocity = transform.gameObject.rigidbody2D.velocity * velocityMultiplier;
        AudioSource.PlayClipAtPoint(STools.RandomSelect<AudioClip>(fallGrunts), transform.position, 1.0f);
        // The same negative spin is added to body and head so they rotate forward together.
        float angularVelocityAddition = -1.0f * Random.Range(1,210);
        ragdollController.body.angularVelocity = ragdollController.body.angularVelocity + angularVelocityAddition;
        ragdollController.head.angularVelocity = ragdollController.head.angularVelocity + angularVelocityAddition;
        ragdollController.head.velocity = Random.Range(1f,1.6f) * ragdollController.body.velocity;
        int armRotationMul = 800;
        // The extra arm spin keeps the sign of the current spin so it only ever speeds the arm up.
        if (ragdollController.frontHand.angularVelocity < 0) {
            ragdollController.frontHand.angularVelocity = ragdollController.frontHand.angularVelocity - Random.Range(10, armRotationMul);
        } else {
            ragdollController.frontHand.angularVelocity = ragdollController.frontHand.angularVelocity + Random.Range(10, armRotationMul);
        }
        float score = Singleton<Score>.Instance.score;
        currentPerformPhase = PerformPhase.Ragdoll;
        GA.API.Design.NewEvent("Run:Failed", score);
        Singleton<GameManager>.Instance.DelayedRestart(3.0f);
        // The runner is hidden last, after its velocity has been copied to the ragdoll.
        transform.gameObject.SetActive(false);
    }

    private void DisableLastCrashedHurdleCollisions() {
        if (lastCrashedHurdle != null) {
            lastCrashedHurdle.collider2D.enabled = false;
        }
    }
	// Disable touch control buttons, so that restart window doesn't feel clumsy
	public void HideTouchControlButtons() {
		rightStepButton.gameObject.SetActive(false);
		leftStepButton.gameObject.SetActive(false);
		jumpButton.gameObject.SetActive(false);
		Singleton<GameManager>.Instance.DisableHelpButtons();
	}
	
	// Enable touch control buttons. In reverse order compared to HideTouchControlButtons()
	public void ShowTouchControlButtons() {
		rightStepButton.gameObject.SetActive(true);
		leftStepButton.gameObject.SetActive(true);
		jumpButton.gameObject.SetActive(true);
	}

    void FixedUpdate() {
        float h = 0f;
        float dt = Time.deltaTime;
        float dx = transform.position.x - previousPosition.x; // distance run since LateUpdate
        // Press right button?
        if (leftStepButtonPressed) {
            h = -1;
            leftStepButtonPressed = false;
        }
        if (rightStepButtonPressed) {
            h = 1;
            rightStepButtonPressed = false;
        }
        // if adjusting controls, prevent forward motion
        if (Singleton<GameManager>.Instance.adjustingControls) h = 0;
		// Speed is the distance moved since the last physics step divided by its time step, and
		// drives the run animation speed.
		if (dt > 0) {
		    currentRunSpeed = dx / dt;
		    runAnimator.speed = currentRunSpeed / runAnimationCycleMeters;
		    previousPosition = transform.position;
		}
		
        // animations adjust running sound effects 1.5 times more often than in real running
        // this is not linear with animator.speed, but relates to animation cycles:
        // in animator.speed = 1 it is 'two steps = one cycle', and animator software corrects it nonlinearly
        if (runAnimator.gameObject.activeInHierarchy) {
            // Step sounds play 1.5 times per animation unit: at speed 2 that is one sound every
            // 1/3 s.
            float animationVolume = runAnimator.speed * 1.5f;
            if (animationVolume > 0) {
                float playInterval = 1.0f / animationVolume;
                if (Time.time - lastStepSoundPlayTime > playInterval && grounded) {
                    // Loud steps play only if a correct tap came within the last interval;
                    // otherwise the quieter set plays.
                    if (Time.time - lastRunningSuccessTime < playInterval) {
                        int soundIndex = Random.Range(0, loudStepSounds.Length);
                        AudioSource.PlayClipAtPoint(loudStepSounds[soundIndex], transform.position);
                    } else {
                        int soundIndex = Random.Range(0, silentStepSounds.Length);
                        AudioSource.PlayClipAtPoint(silentStepSounds[soundIndex], transform.position);
                    }
                    lastStepSoundPlayTime = Time.time;
                }
            }
        }
        // Record the time step button pressed for running
        // if time since event = 0, no valid step tap was recorded
        float eventTime = 0f;		
		// if no event, register either correct or wrong tap
		if (eventTime == 0 && h != 0) {
            if (nextEffortFoot == Foot.Any) {
                eventTime = Time.time;
                jumpButtonSprite.color = Singleton<GameManager>.Instance.enabledButtonColor;
            } else if (nextEffortFoot == Foot.Left && h < 0) { // left step tap detected
                eventTime = Time.time;
			}  else if (nextEffortFoot == Foot.Right && h > 0) { // right step tap detected
				eventTime = Time.time;
	       }
		}
		// Step force is applied only while grounded and after the ready tap; taps made in the air
		// still switch the expected foot only if they reach this block, so airborne taps are
		// ignored entirely.
		if (eventTime != 0 && grounded && dt > 0 && currentPerformPhase != PerformPhase.Waiting) {
			// Only apply step push if still grounded. After jump, steps are taken but they don't affect speed since the can't apply to ground.
			float sensitivity = eventTime - groundedTime;
			Vector2 unit = new Vector2(1 + sensitivity, 0);
			if (unit.x < 0) unit.x = 0;
			// too fast and too slow tapping will both reduce efficiency
            float sensitivityEfficiency = 1.0f - Mathf.Abs(sensitivity);
			if (sensitivityEfficiency < 0.3f) sensitivityEfficiency = 0.3f;

			// Super skill adds a small bonus: a superSkill of 400 gives sqrt(100) * 0.01 = 0.1
			// extra efficiency.
			float superSkillEfficiency = superSkill / 4.0f;
			superSkillEfficiency = Mathf.Sqrt(superSkillEfficiency) *  0.010f;
			sensitivityEfficiency = sensitivityEfficiency + superSkillEfficiency;
			// Force falls with speed: at 4 m/s the divisor is 3, so a full-efficiency step pushes
			// moveForce / 3.
			Vector2 forceVector = unit.normalized * sensitivityEfficiency * moveForce / (1 + (currentRunSpeed / 2));
			// The very first tap ignores timing and uses startForce, since groundedTime has no
			// meaningful relation to the first tap.
			if (nextEffortFoot == Foot.Any) {
				// first force from anywhere
				unit = new Vector2(1, 0);
				sensitivityEfficiency = 1;
				forceVector = unit.normalized * sensitivityEfficiency * startForce / (1 + (currentRunSpeed / 2));
		    }
            rigidbody2D.AddForce(forceVector);
			if (nextEffortFoot == Foot.Any) {
				// first force is only from the center of gravity
				if (h < 0) {
	                nextEffortFoot = Foot.Right;
                    rightStepButtonSprite.color = Singleton<GameManager>.Instance.enabledButtonColor;
                    leftStepButtonSprite.color = Singleton<GameManager>.Instance.disabledButtonColor;
				} else {
	                nextEffortFoot = Foot.Left;
                    leftStepButtonSprite.color = Singleton<GameManager>.Instance.enabledButtonColor;
                    rightStepButtonSprite.color = Singleton<GameManager>.Instance.disabledButtonColor;
				}
			} else if (nextEffortFoot == Foot.Left) {
                    nextEffortFoot = Foot.Right;
                    rightStepButtonSprite.color = Singleton<GameManager>.Instance.enabledButtonColor;
                    leftStepButtonSprite.color = Singleton<GameManager>.Instance.disabledButtonColor;
			} else {
                nextEffortFoot = Foot.Left;
                leftStepButtonSprite.color = Singleton<GameManager>.Instance.enabledButtonColor;
                rightStepButtonSprite.color = Singleton<GameManager>.Instance.disabledButtonColor;
            }
			// Clearing grounded makes each step wait for the landing check in Update before the
			// next step can push again.
			grounded = false;
			// The first successful step starts the run clock; later steps are recorded keyed by
			// seconds since that start.
			if (lastRunningSuccessTime == 0) {
				runStartTime = Time.time;
			} else {
                Singleton<GameManager>.Instance.GetCurrentPerformanceRecord().runSuccessTaps[Time.time - runStartTime] = lastStepButtonPressPosition;
            }
			lastRunningSuccessTime = eventTime;
            eventTime = 0;
        }
		// Record the time since new jump button press --> Jump power back and forth if necessary
        if (!simulateJump && !grounded && dt > 0 && Time.time - jumpStartTime < 0.17f && Time.time - jumpStartTime > 0.12f && jumpButtonPressed) {
			Vector2 unit = new Vector2(-0.1f, 1);
            Vector2 forceVector = unit * jumpContinueForce * dt;
            rigidbody2D.AddForce(forceVector);
        }
        // The kick waits until the hurdle is within one unit; if the player never gets that close,
        // simulateKick stays set for later steps.
        if (simulateKick && nextHurdle != null) {
            // adjust velocity of next hurdle with user kick.
            Vector3 hurdleVector = nextHurdle.transform.position - transform.position;
            if (hurdleVector.magnitude <= 1) {
                Vector2 hurdleForce = new Vector2(Random.Range(kickMinXForce, kickMaxXForce), Random.Range(kickMinYForce, kickMaxYForce));
                // Kick strength scales from half at standstill to full at 9 m/s, and higher speeds
                // exceed full.
                float runEfficiencyOnKick = 0.5f + (0.5f * (	rigidbody2D.velocity.magnitude / 9.0f));
                hurdleForce = hurdleForce * runEfficiencyOnKick;
                Vector2 forcePos = nextHurdle.transform.position;
                forcePos = forcePos + new Vector2(0, Random.Range(0.0f, 1.8f));
                nextHurdle.rigidbody2D.AddForceAtPosition(hurdleForce, forcePos);
                // Disabling the hurdle collider both stops a crash and drops it from the
                // next-hurdle search, which skips disabled colliders.
                nextHurdle.collider2D.enabled = false;
                simulateKick = false;
                // Kicking costs the runner 35 percent of current velocity.
                rigidbody2D.velocity = rigidbody2D.velocity * 0.65f;
                nextHurdle = null;
            }
        }
    }

	private float groundedTime = 0;         // time when first grounded
    private float lastRunningSuccessTime = 0; // time when last correct step tap was done
    private Vector3 previousPosition;		// position during last update. 
	private Transform groundCheck;			// Reference to characters feet, to define when on ground
	
	private bool grounded = false;			// True if the player is on ground
	
	private Vector3 groundedPosition;       // position when player was first grounded after a step
    private float lastStepSoundPlayTime = 0; // Last play time of running sound

	private void LateUpdate() {
		float dt = Time.deltaTime;
		// The jump starts here by setting vertical velocity directly.
		if (simulateJump && grounded && dt > 0) {
			Vector2 velocity = rigidbody2D.velocity;
			velocity.y = jumpUpVelocity;
			rigidbody2D.velocity = velocity;
            grounded = false;
            simulateJump = false;
			jumpStartTime = Time.time;
			Vector3 pos = transform.position;
			// The start height is raised to at least 0.11 so the landing check does not see the
			// player as still on the ground.
			if (pos.y < 0.11f) pos.y = 0.11f;
			transform.position = pos;
        }
	}

    public float GetRunStartTime() {
        return runStartTime;
    }

    void Flip() {
        // Multiply the player's x local scale by -1.
        facingRight = !facingRight;
        Vector3 newScale = transform.localScale;
        newScale.x = newScale.x * -1;
        transform.localScale = newScale;
    }

    private void SimulateButtonPress(tk2dUIItem button) {
        // Keyboard presses are fed in as a touch at the button's screen position, so touch and key
        // input share one path.
        button.Press(new tk2dUITouch(TouchPhase.Began, -1, Camera.main.WorldToScreenPoint(button.transform.position), Vector2.zero, 0.0f));
    }

    private void SimulateButtonRelease(tk2dUIItem button) {
        button.Release();
    }
}
