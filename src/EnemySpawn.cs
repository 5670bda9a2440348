/*
 * Spawns a batch of random enemy prefabs inside a box area the first time the player enters it. It
 * spaces them apart and gives each one the box as its walking bounds. Each spawn raises a count
 * for this spawner and the static totalEnemiesSpawned shared by all spawners. The boss spawner
 * compares that total with the number of defeated enemies. hasSpawned limits each spawner to one
 * batch.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawn : MonoBehaviour
{
    public GameObject[] enemiesToSpawn;
    public BoxCollider2D spawnArea;
    private int enemiesSpawned;
    public bool HasSpawned { get => hasSpawned; set => hasSpawned = value; }

    public int numberOfEnemies = 5;
    public float minDistance = 2f;
    public int maxAttempts = 100;
    private List<Vector3> spawnedPositions = new List<Vector3>();
    /// <summary>
    /// Static, so it sums over every spawner and keeps its value when a new scene loads.
    /// </summary>
    public static int totalEnemiesSpawned = 0;
    private bool hasSpawned;
    void Start()
    {
        if (spawnArea == null)
        {
            Debug.LogError("Spawn area not set. Please assign a BoxCollider2D to define the spawn area.");
            return;
        }

        if (hasSpawned)
        {
            // If hasSpawned was set through HasSpawned before Start, the area collider is
            // disabled, so it raises no trigger events.
            spawnArea.enabled = false;
        }
    }

    // Parameters to spawn enemies
    void OnTriggerEnter2D(Collider2D other)
    { 
        if (!hasSpawned && other.CompareTag("Player"))
        {
            SpawnEnemies(numberOfEnemies);
            hasSpawned = true; 
        }
    }

    /// <summary>
    /// Each point must be at least minDistance from this spawner's earlier points: with 5 enemies
    /// and minDistance 2, every new enemy lands 2 units or more from the others. After maxAttempts
    /// tries the last candidate is kept anyway.
    /// </summary>
    private Vector3 getRandomPos()
    {
        Vector3 spawnPosition;
        bool positionIsValid;
        int attempts = 0;

        do
        {
            float x = Random.Range(spawnArea.bounds.min.x, spawnArea.bounds.max.x);
            float y = Random.Range(spawnArea.bounds.min.y, spawnArea.bounds.max.y);
            float z = 0f;

            spawnPosition = new Vector3(x, y, z);

            positionIsValid = true;
            foreach (Vector3 position in spawnedPositions)
            {
                if (Vector3.Distance(spawnPosition, position) < minDistance)
                {
                    positionIsValid = false; // Position is too close to an existing one
                    break;
                }
            }

            attempts++;

            if (attempts >= maxAttempts)
            {
                Debug.LogWarning("Max attempts reached while trying to find a valid position for enemy spawn.");
                break; // Exit loop to avoid infinite loop
            }

        } while (!positionIsValid);

        spawnedPositions.Add(spawnPosition);
        return spawnPosition;
    }

    // Script to spawn the enemies
    void SpawnEnemies(int count)
    {
        for (int spawnedEnemies = 0; spawnedEnemies < count; spawnedEnemies++)
        {
            // With an empty prefab array nothing spawns, and both counters stay unchanged.
            if (enemiesToSpawn.Length > 0) 
            {
                // The integer overload excludes the upper bound, so the index is always valid.
                int randomIndex = Random.Range(0, enemiesToSpawn.Length);
                GameObject enemyInstance = Instantiate(enemiesToSpawn[randomIndex], getRandomPos(), Quaternion.identity);
                EnemyRandomWalk enemyWalk = enemyInstance.GetComponent<EnemyRandomWalk>();
                if (enemyWalk != null)
                {
                    enemyWalk.SetMovementArea(spawnArea);
                }
                enemiesSpawned++;
                totalEnemiesSpawned++;
            }
        }

        Debug.Log($"Enemies spawned: {enemiesSpawned}");
    }
}
