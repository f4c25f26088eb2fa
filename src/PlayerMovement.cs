/*
 * Each frame, Update checks the ground with a downward ray, sets drag, reads the raw axes, caps
 * speed and runs StateMachine. StateMachine picks a state by priority (knockback, attack, dash,
 * walk, idle, air) along with a desired speed. After a Dash, the next speed change is eased in by
 * SmoothlyLerpMoveSpeed instead of applied at once. Dashing is only read in this class.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Physics-driven mover. Update reads input and picks a state and target speed, FixedUpdate applies
/// force along the input relative to orientation, and SpeedControl caps horizontal speed.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    [Header("Refs")]
    [SerializeField] private Transform orientation;

    [Header("MovementSettings")]
    [SerializeField] private float groundDrag;
    [SerializeField] private float airMultiplier = 0.4f;
    [SerializeField] private float speedChangeFactor = 50f;

    [Header("GroundCheck")]
    [SerializeField] private float playerHeight;
    [SerializeField] private LayerMask whatIsGround;  

    public MovementState MyState;
    public bool Dashing;
    public bool IsGrounded;

    private float moveSpeed;
    private float horizontalInput;
    private float verticalInput;

    private Vector3 moveDir;
    private UnitStats _myStats;
    private Rigidbody _rb;
    private PlayerAttack _playerAttack;
    private UnitPush _playerPush;

    private float desiredMoveSpeed;
    private float lastDesiredMoveSpeed;
    private MovementState lastState;
    private bool keepMomentum;

    public enum MovementState
    {
        Idle,
        Walk,
        Dash,
        Attacking,
        IsInKnockback,
        Air
    }

    private void Start()
    {
        _myStats = GetComponent<UnitStats>();
        _playerAttack = GetComponentInChildren<PlayerAttack>();
        _playerPush = GetComponent<UnitPush>();
        _rb = GetComponent<Rigidbody>();
        _rb.freezeRotation = true;
    }

    private void Update()
    {
        // The ray reaches half the height plus a 0.2 margin; for example, playerHeight 2 gives 1.2
        // units below the pivot.
        IsGrounded = Physics.Raycast(transform.position, Vector3.down, playerHeight * 0.5f + 0.2f, whatIsGround);

        // Drag applies only on the ground and outside Dash, so air and dash movement are not
        // damped.
        _rb.linearDamping = IsGrounded && MyState != MovementState.Dash ? groundDrag : 0;

        MyInput();
        // SpeedControl runs before StateMachine, so this frame's cap uses the moveSpeed set on the
        // previous frame.
        SpeedControl(); 
        StateMachine();
    }

    private void FixedUpdate()
    {
        MovePlayer(); 
    }

    private void MyInput()
    {
        horizontalInput = Input.GetAxisRaw("Horizontal");
        verticalInput = Input.GetAxisRaw("Vertical");
    }

    private void MovePlayer()
    {
        // While attacking or knocked back, no input force is added and moveDir keeps its last
        // value.
        if (_playerAttack.IsInAttack || _playerPush.IsInKnockback) return;

        Vector2 input = new(horizontalInput, verticalInput);

        if(input.magnitude > 0.1f)
        {
            // Vertical input pushes along orientation's forward, horizontal along its right.
            moveDir = orientation.forward * verticalInput + orientation.right * horizontalInput;

            // moveDir is not normalized, so diagonal input is about 1.41 times as strong. With
            // moveSpeed 7, straight input adds force 70 on the ground and 28 in the air at
            // airMultiplier 0.4.
            if (IsGrounded)
            {
                _rb.AddForce(moveDir * moveSpeed * 10f, ForceMode.Force);
            }
            else
            {
                _rb.AddForce(moveDir * moveSpeed * 10f * airMultiplier, ForceMode.Force);
            }
        }
        else
        {
            moveDir = Vector3.zero;
        }
    }

    /// <summary>
    /// Only horizontal speed is capped and vertical velocity is kept: (6, -3, 8) with moveSpeed 5
    /// becomes (3, -3, 4).
    /// </summary>
    private void SpeedControl()
    {
        Vector3 flatVel = new Vector3(_rb.linearVelocity.x, 0f, _rb.linearVelocity.z);

        if(flatVel.magnitude > moveSpeed)
        {
            Vector3 newVelosity = flatVel.normalized * moveSpeed;
            _rb.linearVelocity = new Vector3(newVelosity.x, _rb.linearVelocity.y, newVelosity.z);
        }
    }

    /// <summary>
    /// Earlier branches win. Idle leaves desiredMoveSpeed unchanged, and knockback always uses a
    /// fixed 20.
    /// </summary>
    private void StateMachine()
    {
        if (_playerPush.IsInKnockback)
        {
            MyState = MovementState.IsInKnockback;
            desiredMoveSpeed = 20f;
        }
        else if (_playerAttack.IsInAttack)
        {
            MyState = MovementState.Attacking;
            desiredMoveSpeed = _myStats.AttackDashSpeed;
        }
        else if (Dashing)
        {
            MyState = MovementState.Dash;
            desiredMoveSpeed = _myStats.DashSpeed;
        }
        else if (IsGrounded && moveDir.magnitude > 0.1f)
        {
            MyState = MovementState.Walk;
            desiredMoveSpeed = _myStats.Speed;
        }
        else if (IsGrounded)
        {
            MyState = MovementState.Idle;
        }
        else
        {
            MyState = MovementState.Air;
            desiredMoveSpeed = _myStats.Speed;
        }

        bool speedHasChanged = desiredMoveSpeed != lastDesiredMoveSpeed;

        // keepMomentum stays set until a lerp finishes, so a speed change right after a Dash is
        // eased instead of snapped.
        if (lastState == MovementState.Dash) keepMomentum = true;

        if (speedHasChanged)
        {
            // Ends any running lerp so that only one coroutine writes moveSpeed.
            StopAllCoroutines();

            if (keepMomentum)
            {
                StartCoroutine(SmoothlyLerpMoveSpeed());
            }
            else
            {
                moveSpeed = desiredMoveSpeed;
            }
        }

        lastDesiredMoveSpeed = desiredMoveSpeed;
        lastState = MyState;
    }

    /// <summary>
    /// Run time is the speed gap divided by speedChangeFactor: dropping from 20 to 7 with a factor
    /// of 50 takes 13/50 = 0.26 s.
    /// </summary>
    private IEnumerator SmoothlyLerpMoveSpeed()
    {
        float time = 0f;
        float diff = Mathf.Abs(desiredMoveSpeed - moveSpeed);
        float startValue = moveSpeed;

        while (time < diff)
        {
            moveSpeed = Mathf.Lerp(startValue, desiredMoveSpeed, time / diff);

            time += Time.deltaTime * speedChangeFactor;

            yield return null;
        }

        // Snaps to the exact target, since the last lerp step stops short of 1.
        moveSpeed = desiredMoveSpeed;

        keepMomentum = false;
    }
}
