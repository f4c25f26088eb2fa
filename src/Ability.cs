/*
 * Base asset for an ability: a cooldown in seconds, a HUD sprite, and Activate, which each
 * subclass implements.
 */
using UnityEngine;

public abstract class Ability : ScriptableObject
{
    [Header("Ability")]
    [SerializeField] private float abilityCooldown = 3f;
    [SerializeField] private Sprite abilitySprite;

    public float AbilityCooldown => abilityCooldown;
    public Sprite AbilitySprite => abilitySprite;

    public abstract void Activate(AbilityUsing user, Vector3 target);
}
