using UnityEngine;

/// <summary>
/// On the portal object: the current player entering it starts the transition to the next room.
/// </summary>
public class PortalTrigger : MonoBehaviour
{
    [Header("Refs")]
    [SerializeField] private RoomTransition roomTransition;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != PlayerManager.Instance.CurrentPlayer) return;

        // Run on RoomTransition: this portal's room is deactivated during the transition.
        roomTransition.StartCoroutine(roomTransition.NextRoomTransition());
    }
}
