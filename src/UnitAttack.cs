using UnityEngine;

/// <summary>
/// Melee attack of a unit: hits the Damagables on the target layers within reach in front of the
/// unit's sprite and pushes them away. Subclasses decide in AttackCondition when to attack.
/// </summary>
public class UnitAttack : MonoBehaviour
{
    [Header("AttackSettings")]
    [SerializeField] private int damage = 10;
    [SerializeField] private float attackRadius = 1f;
    [SerializeField] private float attackDuration = 0.3f;
    [SerializeField] private float knockbackForce = 8f;
    [SerializeField] private LayerMask whatIsTarget;

    public bool IsInAttack { get; private set; }

    /// <summary>
    /// The unit's last horizontal moving direction, forward before it has moved.
    /// </summary>
    protected Vector3 _spriteForwardDirection;

    private Rigidbody _unitRb;

    protected void OnStart()
    {
        _unitRb = GetComponentInParent<Rigidbody>();
        _spriteForwardDirection = _unitRb.transform.forward;
    }

    private void Update()
    {
        Vector3 flatVel = new(_unitRb.linearVelocity.x, 0f, _unitRb.linearVelocity.z);
        if (flatVel.magnitude > 0.1f) _spriteForwardDirection = flatVel.normalized;

        AttackCondition();
    }

    public virtual void AttackCondition() { }

    public virtual void StartAttack()
    {
        IsInAttack = true;

        Vector3 unitPosition = _unitRb.transform.position;
        Vector3 center = unitPosition + _spriteForwardDirection.normalized * attackRadius;

        foreach (var hit in Physics.OverlapSphere(center, attackRadius, whatIsTarget))
        {
            var target = hit.GetComponentInParent<Damagable>();
            if (target == null) continue;

            // Pushed before the damage, since a killed unit leaves play.
            Vector3 away = target.transform.position - unitPosition;
            away.y = 0f;
            var push = target.GetComponent<UnitPush>();
            if (push != null) push.Push(away.normalized * knockbackForce);

            target.TakeDamage(damage);
        }

        Invoke(nameof(ResetAttack), attackDuration);
    }

    public virtual void ResetAttack()
    {
        IsInAttack = false;
    }
}
