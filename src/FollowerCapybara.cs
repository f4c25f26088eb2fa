using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A freed capybara. While enabled it follows the current player.
/// </summary>
public class FollowerCapybara : MonoBehaviour
{
    private NavMeshAgent _agent;

    private void Awake()
    {
        _agent = GetComponent<NavMeshAgent>();
    }

    private void Update()
    {
        _agent.SetDestination(PlayerManager.Instance.CurrentPlayer.transform.position);
    }
}
