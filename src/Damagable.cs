using UnityEngine;

/// <summary>
/// Health of a unit, full at start. A negative amount heals. At zero the unit dies: a unit worth
/// souls adds them to the scene's SoulsCounter, and its object leaves play.
/// </summary>
public class Damagable : MonoBehaviour
{
    [Header("Health")]
    [SerializeField] private int maxHealth = 100;

    [Header("Reward")]
    [SerializeField] private int soulsForKill;

    public int Health { get; private set; }
    public bool IsDead { get; private set; }

    private void Awake()
    {
        Health = maxHealth;
    }

    public void TakeDamage(int damage)
    {
        if (IsDead) return;

        Health = Mathf.Clamp(Health - damage, 0, maxHealth);

        if (Health == 0) Die();
    }

    public virtual void Die()
    {
        IsDead = true;

        if (soulsForKill > 0)
        {
            FindAnyObjectByType<SoulsCounter>().AddSouls(soulsForKill);
        }

        // Deactivated, not destroyed: the HUD and the camera may still read a dead player.
        gameObject.SetActive(false);
    }
}
