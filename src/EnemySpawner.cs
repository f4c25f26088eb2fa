/*
 * Spawns enemy prefabs on a timer for as long as an enabled RitualManager can be found. Start
 * launches SpawnLoop, which waits spawnInterval, checks for the ritual, then spawns
 * enemiesPerSpawn enemies, each with a random prefab at a position from GetRandomSpawnPosition.
 * When no enabled RitualManager is found, the loop breaks and calls StopSpawning. That leaves
 * isSpawning false, so StartSpawning can launch a fresh loop later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [Header("Spawn Settings")]
    [SerializeField] private List<GameObject> enemyPrefabs;
    [SerializeField] private float spawnInterval = 5f;
    [SerializeField] private int enemiesPerSpawn = 1;

    [Header("Spawn Points")]
    [SerializeField] private Transform[] spawnPoints;
    [SerializeField] private BoxCollider spawnArea;

    private Coroutine spawnRoutine;
    private bool isSpawning = true;

    void Start()
    {
        spawnRoutine = StartCoroutine(SpawnLoop());
    }

    private IEnumerator SpawnLoop()
    {
        while (true)
        {
            // The wait comes before each spawn: with spawnInterval 5 and enemiesPerSpawn 1, the
            // first enemy appears 5 s after Start, then one every 5 s.
            yield return new WaitForSeconds(spawnInterval);

            if (isSpawning)
            {
                if (IsThereCaptiveCapybara() == false)
                {
                    break;
                }
                for (int i = 0; i < enemiesPerSpawn; i++)
                {
                    SpawnEnemy();
                }
            }
        }

        StopSpawning();
    }

    private void SpawnEnemy()
    {
        Vector3 spawnPosition = GetRandomSpawnPosition();

        // A position exactly at the world origin counts as no position, so the enemy is skipped
        // and a warning is logged.
        if (spawnPosition == Vector3.zero)
        {
            Debug.LogWarning("No valid spawn position found for enemy!");
            return;
        }

        GameObject enemyPrefab = enemyPrefabs[Random.Range(0, enemyPrefabs.Count)];

        Instantiate(enemyPrefab, spawnPosition, Quaternion.identity);
    }

    private Vector3 GetRandomSpawnPosition()
    {
        // Spawn points take priority. Without them, a uniform point inside the collider's
        // world-space bounding box is used, and without either, the spawner's own position.
        if (spawnPoints != null && spawnPoints.Length > 0)
        {
            int randomIndex = Random.Range(0, spawnPoints.Length);
            return spawnPoints[randomIndex].position;
        }

        else if (spawnArea != null)
        {
            Bounds bounds = spawnArea.bounds;
            return new Vector3(
                Random.Range(bounds.min.x, bounds.max.x),
                Random.Range(bounds.min.y, bounds.max.y),
                Random.Range(bounds.min.z, bounds.max.z)
            );
        }

        return transform.position;
    }

    private bool IsThereCaptiveCapybara()
    {
        var manager = FindAnyObjectByType<RitualManager>();

        if (manager != null && manager.enabled == true)
        {
            return true;
        }
        return false;
    }

    public void StopSpawning()
    {
        isSpawning = false;
        if (spawnRoutine != null) StopCoroutine(spawnRoutine);
    }
    public void StartSpawning()
    {
        if (!isSpawning)
        {
            isSpawning = true;
            spawnRoutine = StartCoroutine(SpawnLoop());
        }
    }
}
