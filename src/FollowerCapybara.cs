/*
 * Sends the NavMeshAgent on its object toward the current player's position on every frame while
 * enabled.
 */
using UnityEngine;
using UnityEngine.AI;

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
