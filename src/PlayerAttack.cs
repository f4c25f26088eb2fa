/*
 * Player version of UnitAttack. Fire1 starts an attack unless one is already running or the player
 * is in knockback. 0.025 s after StartAttack, Dash pushes the parent Rigidbody along
 * _spriteForwardDirection with an impulse. Gravity can be switched off for the dash and is
 * switched back on in ResetAttack.
 */
using UnityEngine;

public class PlayerAttack : UnitAttack
{
    [Header("MiniDashSettings")]
    [SerializeField] private float dashForce = 5f;
    [SerializeField] private bool turnOffGravity;
    [SerializeField] private bool resetVel;

    private Rigidbody _playerRb;
    private UnitPush _playerPush;

    private void Start()
    {
        _playerRb = GetComponentInParent<Rigidbody>();
        _playerPush = GetComponentInParent<UnitPush>();
        OnStart();
    }

    public override void AttackCondition()
    {
        base.AttackCondition();

        if (Input.GetButtonDown("Fire1") && !IsInAttack && !_playerPush.IsInKnockback)
        {
            StartAttack();
        }
    }

    public override void StartAttack()
    {
        base.StartAttack();
        Invoke(nameof(Dash), 0.025f);
    }

    public override void ResetAttack()
    {
        if (turnOffGravity) _playerRb.useGravity = true;

        base.ResetAttack();
    }
    
    private void Dash()
    {
        if (turnOffGravity) _playerRb.useGravity = false;

        // Zeroing velocity first makes each dash the same regardless of earlier movement.
        if (resetVel) _playerRb.linearVelocity = Vector3.zero;

        _playerRb.AddForce(_spriteForwardDirection.normalized * dashForce, ForceMode.Impulse);
    }
}
