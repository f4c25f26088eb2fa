using UnityEngine;

/// <summary>
/// The ritual that holds a captive capybara. The current player entering its trigger frees the
/// captive into the squad and ends the ritual.
/// </summary>
public class RitualManager : MonoBehaviour
{
    [Header("Refs")]
    [SerializeField] private FollowerCapybara captiveCapybara;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != PlayerManager.Instance.CurrentPlayer) return;

        captiveCapybara.enabled = true;
        FindAnyObjectByType<SquadManager>().Followers.Add(captiveCapybara);

        Destroy(this);
    }
}
