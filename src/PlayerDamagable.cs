/*
 * Shows the death screen object, then runs the base Die logic.
 */
using UnityEngine;

public class PlayerDamagable : Damagable
{
    [SerializeField] private GameObject deathScreen;

    public override void Die()
    {
        deathScreen.SetActive(true);
        base.Die();
    }
}
