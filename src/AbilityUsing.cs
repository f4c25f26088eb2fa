using UnityEngine;

public class AbilityUsing : MonoBehaviour
{
    public Ability myAbility;

    /// <summary>
    /// Seconds left of the cooldown, counting down to 0 with scaled time.
    /// </summary>
    public float AbilityTimer { get; private set; }
    public bool CanUseAbility => AbilityTimer <= 0f;

    private void Update()
    {
        AbilityTimer = Mathf.Max(0f, AbilityTimer - Time.deltaTime);

        ConditionToUseAbility();
    }

    public virtual void ConditionToUseAbility() { }

    public void UseAbility(Vector3 target)
    {
        myAbility.Activate(this, target);
        AbilityTimer = myAbility.AbilityCooldown;
    }
}
