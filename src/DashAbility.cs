/*
 * Dash ability that pushes the user's rigidbody with an impulse toward the target on the
 * horizontal plane, marks PlayerMovement as dashing and starts the dash particles. A coroutine on
 * the user then clears the flag after dashDuration seconds.
 */
using System.Collections;
using UnityEngine;

public class DashAbility : Ability
{
    [Header("Dash")]
    [SerializeField] private float dashForce = 20f;
    [SerializeField] private float dashDuration = 0.25f;

    public override void Activate(AbilityUsing user, Vector3 target)
    {
        var movement = user.GetComponent<PlayerMovement>();
        Vector3 direction = target - user.transform.position;
        // Zeroed so the impulse stays horizontal whatever the target's height.
        direction.y = 0f;

        movement.Dashing = true;
        user.GetComponent<Rigidbody>().AddForce(direction.normalized * dashForce, ForceMode.Impulse);
        user.GetComponentInChildren<PlayerEffects>().StartDash();

        // Timed on the user: PlayerMovement stops its own coroutines whenever its speed changes.
        user.StartCoroutine(EndDash(movement));
    }

    private IEnumerator EndDash(PlayerMovement movement)
    {
        yield return new WaitForSeconds(dashDuration);
        movement.Dashing = false;
    }
}
