/*
 * A scene-wide singleton that holds the active player object and announces changes through
 * OnPlayerChanged. ObstaclesTransparency, PlayerUI and RoomTransition use that event to retarget.
 * A second instance destroys its whole GameObject in Awake. SwitchToPlayer ignores null, and the
 * setter fires the event only when the player actually changes.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager Instance { get; private set; }

    [SerializeField] private GameObject currentPlayer;
    public GameObject CurrentPlayer {
        get => currentPlayer;
        private set
        {
            if (currentPlayer == value) return;

            currentPlayer = value;
            OnPlayerChanged?.Invoke(currentPlayer);
        }
    }

    public event System.Action<GameObject> OnPlayerChanged;

    private void Awake()
    {
        if(Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    private void Start()
    {
        if (currentPlayer == null)
            Debug.LogWarning("PlayerManager: CurrentPlayer not assigned!");
    }

    public void SwitchToPlayer(GameObject newPlayer)
    {
        if (newPlayer == null) return;

        CurrentPlayer = newPlayer;
    }
}
