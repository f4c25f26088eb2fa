/*
 * Uses the ability toward the cursor's world point while Fire2 is held and CanUseAbility allows
 * it.
 */
using UnityEngine;

public class PlayerAbilityUsing : AbilityUsing
{
    public override void ConditionToUseAbility()
    {
        base.ConditionToUseAbility();
        if (CanUseAbility && Input.GetButton("Fire2"))
        {
            UseAbility(GetMouseWorldPosition());
        }
    }

    public Vector3 GetMouseWorldPosition()
    {
        // The cursor ray is intersected with a horizontal plane at the player's height. If the ray
        // is parallel to the plane or the hit lies behind the camera, Vector3.zero is returned.
        Plane playerPlane = new(Vector3.up, transform.position);
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if (playerPlane.Raycast(ray, out float distToPlane)) return ray.GetPoint(distToPlane);

        return Vector3.zero;
    }
}
