/*
 * Fires the inspector-set event when the room first becomes active, since Start runs only once per
 * component.
 */
using UnityEngine;
using UnityEngine.Events;

public class RoomManager : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private UnityEvent playerEntersRoomEvent;
    public Transform PlayerSpawnPosition;

    private void Start()
    {
        playerEntersRoomEvent?.Invoke();
    }
}
