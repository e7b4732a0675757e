/*
 * Moves the player one grid unit at a time by setting a target position and rotation that Update
 * eases toward, with jumps onto Block walls, falls into holes, fast boosts from Flow triggers and
 * screen-edge wrapping. Input is taken only when no move is running and goes to Move, which checks
 * walls, hazards and moving platforms before SetMove records the target. On arrival,
 * UpdateMovement resolves damage, holes and wrapping. DoDeath hands off to Player and the lives
 * board, then resets through Init and ResetStates.
 */
using UnityEngine;

[RequireComponent(typeof(Player))]
public class PlayerMovement : MonoBehaviour {
    [SerializeField]
    protected float movementSpeed = 6.0f;
    [SerializeField]
    protected float boostSpeed = 18.0f;
    /// <summary>
    /// Eased each frame toward speedMoveTarget, or four times that while powered up.
    /// </summary>
    protected float speedMove;
    protected float speedMoveTarget;
    [SerializeField]
    protected float rotationSpeed = 500.0f;
    [SerializeField]
    protected float jumpSpeed = 12.0f;
    [SerializeField]
    protected float fallSpeed = 12.0f;

    protected bool isJumping;
    /// <summary>
    /// Ensures that a jump's 0.35 target drop happens only once per jump.
    /// </summary>
    protected bool reachedApex;
    protected bool isFalling;
    protected bool isMoving;
    protected bool isBoosting;
    /// <summary>
    /// True while inside a Flow trigger; blocks manual input so the boost in OnTriggerStay is not
    /// pre-empted.
    /// </summary>
    protected bool prepForBoost;

    protected Vector3 moveTarget;
    protected Quaternion rotationTarget;
    /// <summary>
    /// Feeds the boost ray and the jump drift; a fall step sets it to zero.
    /// </summary>
    protected Vector3 lastDirection;
    protected Vector3 startPosition;

    [SerializeField]
    protected GameObject trailPrefab;
    protected GameObject trailInstance;

    [SerializeField]
    protected LayerMask mask;

    protected bool isControllable = true;
    /// <summary>
    /// Counts only moves made with p_useMove that change position; jumps and boosts have their own
    /// counters.
    /// </summary>
    protected int moves;
    protected int jumps;
    protected int boosts;

    protected Player player;

    // Properties
    public float MovementSpeed {
        get {
            return movementSpeed;
        }
    }

    public float BoostSpeed {
        get {
            return boostSpeed;
        }
    }

    public bool IsJumping {
        get {
            return isJumping;
        }
    }

    public bool IsFalling {
        get {
            return isFalling;
        }
    }

    public bool IsMoving {
        get {
            return isMoving;
        }
    }

    public bool IsControllable {
        get {
            return isControllable;
        }
        set {
            isControllable = value;
        }
    }

    public int Moves {
        get {
            return moves;
        }
    }

    public int Jumps {
        get {
            return jumps;
        }
    }

    public int Boosts {
        get {
            return boosts;
        }
    }

    // Functions
    public void Init() {
        // A zero-direction Move normally targets the current spot and marks the player as moving,
        // so the next UpdateMovement arrives at once and runs the ground checks.
        transform.rotation = Quaternion.Euler(Vector3.zero);

        moveTarget = transform.position;
        rotationTarget = transform.rotation;

        Move(Vector3.zero, false);

        // Set after Move, which leaves it at zero.
        lastDirection = Vector3.right;

        speedMove = movementSpeed;

        isControllable = true;

        // Assigned only here, so player is null until Start runs Init.
        player = GetComponent<Player>();
    }

	// Use this for initialization
	private void Start() {
        // Captured before Init so that deaths with no LevelEntry return here.
        startPosition = transform.position;
        Init();
	}
	
	// Update is called once per frame
	private void Update() {
        if (Application.isEditor) {
            UpdateDebug();
        }

        // Movement still runs without control, so a move in progress finishes after control is
        // removed.
        if (isControllable) {
            UpdateInput();
        }
        UpdateMovement();

        if (trailInstance) {
            TrailRenderer trail = trailInstance.GetComponent<TrailRenderer>();
            // Trail time drops by 0.33 per second, so the 0.3 a boost sets is gone after about 0.9
            // seconds.
            trail.time = Mathf.MoveTowards(trail.time, 0, Time.deltaTime*0.33f);
        }
    }

    private void UpdateDebug() {
        if (Input.GetKeyDown(KeyCode.Space)) {
            DoDeath();
        }
    }

    private void UpdateInput() {
        if (!isControllable) {
            return;
        }

        if (GameActions.IsPaused) {
            return;
        }

        // One step at a time: input waits until the current target is reached.
        if (isMoving || prepForBoost) {
            return;
        }

        Vector3 direction = Vector3.zero;

        if (Input.touchCount > 0) {
            Touch touch = Input.GetTouch(0);

            // Only touches in the bottom quarter of the viewport count; on a 900-pixel-wide
            // screen, x above 600 goes right, below 300 goes left, and the middle gives nothing.
            if (Camera.main.ScreenToViewportPoint(touch.position).y > 0.25f) {
                return;
            }

            if (touch.position.x > Screen.width - Screen.width / 3) {
                direction = Vector3.right;
            } else if (touch.position.x < Screen.width / 3) {
                direction = Vector3.left;
            }

            // A touch must have moved this frame, so a held, still finger produces no step.
            if (touch.phase != TouchPhase.Moved) {
                direction = Vector3.zero;
            }
        }

        // In the editor, held arrow keys override any touch direction.
        if (Application.isEditor) {
            if (Input.GetKey(KeyCode.RightArrow)) {
                direction = Vector3.right;
            } else if (Input.GetKey(KeyCode.LeftArrow)) {
                direction = Vector3.left;
            }
        }

        if (direction != Vector3.zero) {
            // Each manual step restarts at walking speed, dropping leftover fall or boost speed.
            speedMove = movementSpeed;
            speedMoveTarget = movementSpeed;
            Move(direction, true);
        }
    }

    private void UpdateMovement() {
        if (!isMoving) {
            return;
        }

        float powerMulti = 4.0f;
        float speedMoveActualTarget = player.IsPoweredUp ? speedMoveTarget*powerMulti : speedMoveTarget;
        speedMove = Mathf.Lerp(speedMove, speedMoveActualTarget, Time.deltaTime*1.0f);

        // powerMulti over 4 is 1, so the powered-up rotation equals the normal rate; boosting
        // turns eight times faster.
        float rotMoveActualTarget = player.IsPoweredUp ? rotationSpeed * (powerMulti/4.0f) : rotationSpeed;
        float rotSpeed = isBoosting ? rotationSpeed * 8.0f : rotMoveActualTarget;

        // Advanced collision check for high speeds
        if (isBoosting) {
            // Once a roll settles mid-boost, SetRotation snaps back and targets another 90
            // degrees, so the player keeps rolling.
            if (transform.rotation == rotationTarget) {
                SetRotation(lastDirection);
            }

            // A half-unit ray ahead catches obstacles a fast step could skip in one frame; Flow
            // blocks and Clear triggers pass, and anything else on the mask kills.
            Ray ray = new Ray(transform.position, lastDirection);
            RaycastHit hit = new RaycastHit();
            float dist = 0.5f;
            if (Physics.Raycast(ray, out hit, dist, mask)) {
                bool collide = true;

                if (hit.collider) {
                    if (hit.collider.tag == "Flow") {
                        collide = false;
                    } else if (hit.collider.name == "Clear" && hit.collider.isTrigger) {
                        collide = false;
                    }
                }

                if (collide) {
                    DoDeath();
                }
            }
        }

        // Movement
        Vector3 moveTargetActual = moveTarget;

        // While rising, the target x stays 0.1 ahead so the climb is mostly upward; within 0.05 of
        // the peak, the target drops 0.35. From y 0 the peak is 1.35 and the landing target is
        // 1.0.
        if (isJumping) {
            if (transform.position.y < moveTargetActual.y - 0.05f) {
                moveTargetActual.x = transform.position.x + lastDirection.x*0.1f;
            } else if (!reachedApex) {
                reachedApex = true;
                moveTarget.y -= 0.35f;
                SetRotation(lastDirection);
            }
        }

        // MoveTowards never overshoots, which lets the exact equality below detect arrival.
        transform.position = Vector3.MoveTowards(transform.position, moveTargetActual, Time.deltaTime * speedMove);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, rotationTarget, Time.deltaTime * rotSpeed);

        // Compares with moveTarget, not the adjusted target, so a jump ends only at its real
        // landing spot.
        bool hasReachedTarget = transform.position == moveTarget;
        if (hasReachedTarget) {
            transform.rotation = rotationTarget;

            RaycastHit hit = new RaycastHit();
            if (isJumping) {
                isJumping = false;
                reachedApex = false;

                speedMove = movementSpeed;
                speedMoveTarget = movementSpeed;
            } else {
                // Damage below ends the update, since DoDeath has already reset movement.
                if (CheckForDamage()) {
                    return;
                }

                // Check to see if we are over a hole
                Physics.Linecast(transform.position, transform.position + Vector3.down, out hit);

                // No collider below, or only a trigger, is a hole: the player steps down one unit
                // at each arrival until solid ground is found.
                bool holeUnderneath = true;
                if (hit.collider) {
                    holeUnderneath = hit.collider.isTrigger;
                }
                if(holeUnderneath) {
                    // Speeds reset only on the first fall step, so later steps keep easing toward
                    // fallSpeed.
                    if (!isFalling) {
                        // FALL!
                        isFalling = true;

                        speedMove = movementSpeed;
                        speedMoveTarget = fallSpeed;
                    }

                    SetMove(transform.position + Vector3.down, Vector3.zero, false);
                } else {
                    ResetStates();
                }
            }

            // Teleport
            if (CheckForTeleport()) {
                // The boost trail is removed after a wrap so that it does not trail from the old
                // position.
                Destroy(trailInstance);
            }
        }
    }

    // Returns true if the player was teleported
    private bool CheckForTeleport() {
        Vector3 position = transform.position;
        Vector3 viewPos = Camera.main.WorldToViewportPoint(transform.position);
        // Past the right edge, by viewport or x beyond 9, the player reappears at x -10 and steps
        // right; the left edge mirrors this.
        if (viewPos.x >= 1f || position.x > 9.0f) {
            position.x = -10.0f;
            transform.position = position;

            ResetStates();
            Move(Vector3.right, false);

            return true;
        } else if (viewPos.x <= 0f || position.x < -9.0f) {
            position.x = 10.0f;
            transform.position = position;

            ResetStates();
            Move(Vector3.left, false);

            return true;
        } else if (viewPos.y <= 0f) {
            // Dropping below the view wraps to y 7.75 at the top.
            position.y = 7.75f;
            transform.position = position;

            Ray ray = new Ray(transform.position, Vector3.down);
            Ray ray2 = new Ray(transform.position + Vector3.forward, Vector3.down);
            // With nothing below one unit forward, the column beneath is checked; death follows
            // when it has no hits or only Clear triggers.
            if (!Physics.Raycast(ray2, 32, mask)) {
                RaycastHit[] hits = Physics.RaycastAll(ray, 32, mask);
                bool die = false;
                foreach (RaycastHit hit in hits) {
                    if (hit.collider.name == "Clear") {
                        if (!hit.collider.isTrigger) {
                            die = true;
                        }
                    } else {
                        die = true;
                    }
                }
                if (!die) {
                    // The death places the player itself, so it is not sent on down.
                    DoDeath();
                    return true;
                }
            }

            ResetStates();
            // Otherwise the player keeps falling from the top.
            Move(Vector3.down, false);

            return true;
        }

        return false;
    }

    public void Move(Vector3 p_direction, bool p_useMove) {
        // Collision Check
        RaycastHit hit = new RaycastHit();
        // A one-unit line ahead decides: Damage cancels the step, a solid Block starts a jump,
        // other solids stop the step, and triggers are ignored.
        if (Physics.Linecast(transform.position, transform.position + p_direction, out hit)) {
            if (hit.collider) {
                // Dangerous
                if (hit.collider.tag == "Damage") {
                    return;
                }

                // Wall
                if (!hit.collider.isTrigger) {
                    if (ValidPath(hit)) {
                        Jump(p_direction);
                    }
                    return;
                }
            }
        }

        // Platform/Elevator Check
        if (Physics.Linecast(transform.position, transform.position + p_direction * 3, out hit)) {
            if (hit.collider) {
                if (hit.collider.tag == "Platform") {
                    MovingPlatform platform = hit.collider.transform.parent.GetComponent<MovingPlatform>();
                    if (platform.IsMoving) {
                        return;
                    }
                }
            }
        }

        Vector3 movePos = transform.position + p_direction;
        // Boosting targets four units ahead instead of one.
        if (isBoosting) {
            movePos = transform.position + p_direction*4;
        }
        SetMove(movePos, p_direction, p_useMove);
    }

    private void Jump(Vector3 p_direction) {
        if (isJumping) {
            return;
        }

        // Check above for ceiling
        RaycastHit hit = new RaycastHit();
        // A solid ceiling one unit up cancels the jump.
        if (Physics.Linecast(transform.position, transform.position + Vector3.up, out hit)) {
            if (hit.collider) {
                if (!hit.collider.isTrigger) {
                    return;
                }
            }
        }

        Vector3 jumpPos = transform.position;
        jumpPos += Vector3.up * 1.35f;

        // The jump moves forward only if the cell up and ahead is free or a trigger, at jumpSpeed
        // over 2, e.g. 6; otherwise it rises straight up and keeps its speed.
        if (!Physics.Linecast(transform.position + Vector3.up, transform.position + Vector3.up + p_direction, out hit)) {
            jumpPos += p_direction;
            speedMove = jumpSpeed/2.0f;
        } else {
            if (hit.collider) {
                if (hit.collider.isTrigger) {
                    jumpPos += p_direction;
                    speedMove = jumpSpeed/2.0f;
                }
            }
        }

        isJumping = true;
        speedMoveTarget = movementSpeed;
        SetMove(jumpPos, p_direction, true);
        jumps++;

        GetComponent<Player>().DoJump();
    }

    private void SetMove(Vector3 p_moveTarget, Vector3 p_direction, bool p_useMove) {
        isMoving = true;
        lastDirection = p_direction;
        moveTarget = p_moveTarget;

        SetRotation(p_direction);

        // Falls, Init and steps that go nowhere are not counted.
        if (p_direction != Vector3.zero && p_moveTarget != transform.position) {
            if (p_useMove) {
                RegisterMove();
            }
        }
    }

    private void SetRotation(Vector3 p_direction) {
        // Snapping to identity makes each target a single 90 degree roll: about z for left and
        // right, about x for forward and back; other directions leave rotationTarget unchanged.
        transform.rotation = Quaternion.identity;
        float rotBy = 90.0f;
        if (p_direction != Vector3.zero) {
            if (p_direction == Vector3.right || p_direction == Vector3.left) {
                Vector3 euler = transform.rotation.eulerAngles;
                euler.z += p_direction == Vector3.right ? -rotBy : rotBy;
                rotationTarget = Quaternion.Euler(euler);
            } else if (p_direction == Vector3.forward || p_direction == Vector3.back) {
                Vector3 euler = transform.rotation.eulerAngles;
                euler.x += p_direction == Vector3.back ? -rotBy : rotBy;
                rotationTarget = Quaternion.Euler(euler);
            }
        }
    }

    private bool ValidPath(RaycastHit p_hit) {
        return p_hit.collider.tag == "Block";
    }

    // Returns true if we got hit
    private bool CheckForDamage() {
        RaycastHit hit = new RaycastHit();
        // Only Damage within one unit directly below counts.
        Physics.Linecast(transform.position, transform.position + Vector3.down, out hit);

        bool result = false;
        if (hit.collider) {
            if (hit.collider.tag == "Damage") {
                DoDeath();
                result = true;
            }
        }

        return result;
    }

    private void DoBoost(Vector3 p_direction) {
        // States are cleared first; setting isBoosting before Move sends the player four units
        // along the flow at boostSpeed, easing back toward walking speed.
        ResetStates();

        speedMove = boostSpeed;
        speedMoveTarget = movementSpeed;
        isBoosting = true;

        Move(p_direction, true);
        // Any older trail is replaced, and the new one is parented so it follows the player.
        Destroy(trailInstance);
        trailInstance = Instantiate(trailPrefab, transform.position, Quaternion.identity) as GameObject;
        trailInstance.transform.SetParent(transform);
        trailInstance.GetComponent<TrailRenderer>().time = 0.3f;
        boosts++;

        GetComponent<Player>().DoBoost();
    }
    
    public void DoDeath() {
        // Once the game is over or the level finished, deaths are ignored, so late collisions cost
        // no life.
        if (GameOver.IsGameOver || Finish.HasFinished) {
            return;
        }

        if (trailInstance) {
            Destroy(trailInstance);
        }

        GetComponent<Player>().DoDeath();
        SaveGame.saveGame.AddDeaths(1);
        LivesUI livesBoard = LivesUI.FindLivesUI();
        if (livesBoard) {
            // When AlterLives returns true the player is parked at 999 and left uncontrollable;
            // otherwise it re-enters through LevelEntry or returns to startPosition.
            if (livesBoard.AlterLives(-1)) {
                Init();
                ResetStates();

                isControllable = false;
                transform.position = new Vector3(999, 999, 999);
                return;
            }
        }

        LevelEntry entry = FindObjectOfType<LevelEntry>();

        Init();
        ResetStates();
        isControllable = false;

        if (entry) {
            entry.StartEntry();
        } else {
            transform.position = startPosition;
        }
    }

    private void RegisterMove() {
        moves++;
    }

    public void ResetStates() {
        // prepForBoost is left alone, since it tracks only Flow trigger contact.
        isFalling = false;
        isJumping = false;
        isMoving = false;
        isBoosting = false;
        reachedApex = false;
    }
    
    public void FollowTarget() {
        // Both follow methods do nothing once Player.HasDied is set.
        if (player.HasDied) {
            return;
        }

        isControllable = false;
    }

    public void StopFollowing() {
        if (player.HasDied) {
            return;
        }

        isControllable = true;
    }

    private void OnTriggerEnter(Collider p_collider) {
        if (p_collider.tag == "Flow") {
            prepForBoost = true;
        }
    }

    private void OnTriggerStay(Collider p_collider) {
        if (p_collider.tag == "Flow") {
            // Waits until a step into the block has finished or the player is falling, then sets
            // the height 0.25 below the block and boosts along its rotation.
            if (isMoving && !isFalling) {
                return;
            }

            Vector3 position = transform.position;
            position.y = p_collider.transform.position.y - 0.25f;
            transform.position = position;
            DoBoost(FlowBlock.RotationToDirection(p_collider.transform.rotation.eulerAngles));
        }
    }

    private void OnTriggerExit(Collider p_collider) {
        if (p_collider.tag == "Flow") {
            prepForBoost = false;
        }
    }

    public void SetSpeed(float p_speedTarget) {
        // Setting both values applies the speed at once, with no easing.
        speedMove = p_speedTarget;
        speedMoveTarget = p_speedTarget;
    }
}
