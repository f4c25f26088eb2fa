using System.Collections;
using UnityEngine;

/// <summary>
/// Knocks the unit's body back with an impulse. IsInKnockback holds for knockbackTime after a push.
/// </summary>
public class UnitPush : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private float knockbackTime = 0.2f;

    public bool IsInKnockback { get; private set; }

    private Rigidbody _rb;

    private void Awake()
    {
        _rb = GetComponent<Rigidbody>();
    }

    public void Push(Vector3 force)
    {
        _rb.AddForce(force, ForceMode.Impulse);

        StopAllCoroutines();
        StartCoroutine(Knockback());
    }

    private IEnumerator Knockback()
    {
        IsInKnockback = true;
        yield return new WaitForSeconds(knockbackTime);
        IsInKnockback = false;
    }
}
