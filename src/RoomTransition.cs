/*
 * Drives the run's room sequence. roomQueue lists room types in order, and currentRoomIndex tracks
 * the position within it. Each step activates a random unused room of the next type, hides the
 * previous room and moves the player and squad to the new spawn point. Callers start
 * NextRoomTransition as a coroutine to wrap the swap in a fade, or call NextRoom directly. Past
 * the last queue entry, the ending scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public class RoomTransition : MonoBehaviour
{
    [Header("Units")]
    [SerializeField] private Rigidbody playerRb;
    [SerializeField] private SquadManager playerSquad;
    [SerializeField] private PlayerMovement playerMovement;

    [Header("RoomLists")]
    [SerializeField] private GameObject startRoom;
    [SerializeField] private List<GameObject> fightRooms;
    [SerializeField] private List<GameObject> safeRooms;
    [SerializeField] private List<GameObject> bossRooms;
    /// <summary>
    /// Index 0 matches startRoom, which is active from Start. Only entries from index 1 onward are
    /// looked up.
    /// </summary>
    [SerializeField] private List<RoomType> roomQueue = new List<RoomType>();
    [SerializeField] private int endingSceneNum = 2;

    [Header("Visuals")]
    [SerializeField] private Animator transitionAnim;

    private int currentRoomIndex = 0;
    private GameObject currentActiveRoom;

    public enum RoomType
    {
        Start,
        Fight,
        Safe,
        Boss
    }

    private void OnEnable()
    {
        if (PlayerManager.Instance != null)
            PlayerManager.Instance.OnPlayerChanged += SetNewPlayer;
    }

    private void OnDisable()
    {
        if (PlayerManager.Instance != null)
            PlayerManager.Instance.OnPlayerChanged -= SetNewPlayer;
    }

    private void Start()
    {
        // Overrides any inspector value with the first SquadManager found.
        playerSquad = FindAnyObjectByType<SquadManager>();
        currentActiveRoom = startRoom;
    }

    public IEnumerator NextRoomTransition()
    {
        // Movement is frozen and the body made kinematic during the fade. NextRoom re-enables both
        // unless the new room has no RoomManager.
        transitionAnim.SetTrigger("fadeIn");

        playerMovement.enabled = false;
        playerRb.isKinematic = true;

        // Scaled time, so this wait does not finish while timeScale is 0.
        yield return new WaitForSeconds(.5f);

        NextRoom();

        transitionAnim.SetTrigger("fadeOut");
    }

    public void NextRoom()
    {
        // With 3 queue entries, NextRoom opens rooms for indices 1 and 2, and the third call loads
        // the ending scene.
        if (currentRoomIndex + 1 >= roomQueue.Count)
        {
            Debug.Log("Все комнаты пройдены - конец пути");
            SceneManager.LoadScene(endingSceneNum);
            return;
        }

        currentRoomIndex++;
        RoomType nextType = roomQueue[currentRoomIndex];

        GameObject nextRoom = GetRandomRoomByType(nextType);
        // A Start entry or an empty pool ends here. Movement is restored, but the room index has
        // already advanced.
        if (nextRoom == null)
        {
            Debug.LogError($"Нет доступных комнат типа {nextType}!");
            playerRb.isKinematic = false;
            playerMovement.enabled = true;
            return;
        }

        nextRoom.SetActive(true);

        currentActiveRoom.SetActive(false);

        currentActiveRoom = nextRoom;

        RoomManager rm = nextRoom.GetComponent<RoomManager>();
        if (rm != null)
        {
            Vector3 spawnPosition = rm.PlayerSpawnPosition.position;
            // The transform and the body are both moved while the body is still kinematic.
            // Velocities are then cleared so no momentum carries over.
            transform.position = spawnPosition;
            playerRb.position = spawnPosition;
            playerRb.linearVelocity = Vector3.zero;
            playerRb.angularVelocity = Vector3.zero;

            playerRb.isKinematic = false;
            playerMovement.enabled = true;

            PlaceFollowersInRoom(playerSquad.Followers, spawnPosition);
        }
    }

    private void PlaceFollowersInRoom(List<FollowerCapybara> followers, Vector3 playerPosition)
    {
        int amount = followers.Count;

        for (int i = 0; i < amount; i++)
        {
            var damagble = followers[i].GetComponent<Damagable>();
            if(damagble != null)
            {
                // Each follower gets TakeDamage(-100) before being placed.
                damagble.TakeDamage(-100);
            }
            // Followers are spread evenly on a 3-unit circle. Four followers sit at 0, 90, 180 and
            // 270 degrees, with offsets (3,0,0), (0,0,3), (-3,0,0) and (0,0,-3). With no followers
            // the loop never runs.
            float angle = (360f / amount) * i * Mathf.Deg2Rad;
            float distance = 3f; 

            Vector3 offset = new Vector3(
                Mathf.Cos(angle),
                0,
                Mathf.Sin(angle)
            ) * distance;

            Vector3 warpPos = playerPosition + offset;

            // Snaps to the nearest NavMesh point within 2 units; if there is none, the raw point
            // is used.
            if (NavMesh.SamplePosition(warpPos, out NavMeshHit hit, 2f, NavMesh.AllAreas))
            {
                warpPos = hit.position;
            }

            // Warp teleports the agent instead of letting it path into the new room.
            followers[i].GetComponent<NavMeshAgent>().Warp(warpPos);
        }
    }

    private GameObject GetRandomRoomByType(RoomType type)
    {
        List<GameObject> roomPool = null;

        switch (type)
        {
            case RoomType.Fight:
                roomPool = fightRooms;
                break;
            case RoomType.Safe:
                roomPool = safeRooms;
                break;
            case RoomType.Boss:
                roomPool = bossRooms;
                break;

            default:
                return null;
        }

        if (roomPool == null || roomPool.Count == 0)
            return null;

        GameObject selectedRoom = roomPool[Random.Range(0, roomPool.Count)];
        // Removing the pick means a room is never chosen twice by this instance, and a pool runs
        // out after as many uses as it has rooms.
        roomPool.Remove(selectedRoom);

        return selectedRoom;
    }

    private void SetNewPlayer(GameObject player)
    {
        playerRb = player.GetComponent<Rigidbody>();
        playerMovement = player.GetComponent<PlayerMovement>();
    }
}
