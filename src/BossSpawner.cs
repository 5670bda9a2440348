/*
 * Spawns a single boss prefab inside a box area once the player has entered that area and
 * GameProgress's defeated-enemy count has reached the static total that enemy spawners increment.
 * The trigger callback only records that the player entered. Update checks both conditions every
 * frame and calls SpawnBoss, which sets hasSpawned so the check stops passing. The boss gets the
 * same box as the bounds it walks in.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossSpawner : MonoBehaviour
{
    // reference for boss
    public GameObject bossPrefab;
    public BoxCollider2D spawnArea;
    public bool hasSpawned;
    private bool playerEntered;
    private List<Vector3> spawnedPositions = new List<Vector3>();

    // reference for boss spawnarea
    void Start()
    {
        if (spawnArea == null)
        {
            Debug.LogError("Spawn area not set. Please assign a BoxCollider2D to define the spawn area.");
            return;
        }

        // Trigger colliders report overlaps instead of physically blocking bodies, so the player
        // can walk into the area and raise OnTriggerEnter2D.
        spawnArea.isTrigger = true;
    }


    void OnTriggerEnter2D(Collider2D other)
    {
        
        if (other.CompareTag("Player"))
        {
            playerEntered = true;
            Debug.Log("Player entered boss area. Waiting for all enemies to be defeated.");
        }
    }

    // update script to physically spawn the boss in the boss area
    public void Update()
    {
        
        // If no enemies have been spawned anywhere, the total is 0, so this passes as soon as the
        // player is inside and the defeated count is zero or more.
        if (playerEntered && !hasSpawned && GameProgress.Instance.EnemiesDefeated >= EnemySpawn.totalEnemiesSpawned)
        {
            SpawnBoss();
        }
    }

    public void SpawnBoss()
    {
        if (bossPrefab == null)
        {
            Debug.LogWarning("Boss prefab not assigned.");
            return;
        }

    
        Vector3 spawnPosition = getRandomPos();
        GameObject bossInstance = Instantiate(bossPrefab, spawnPosition, Quaternion.identity);
        EnemyRandomWalk bossWalk = bossInstance.GetComponent<EnemyRandomWalk>();
        if (bossWalk != null)
        {
            bossWalk.SetMovementArea(spawnArea);
        }

        hasSpawned = true;
        Debug.Log("Boss has spawned!");
    }

    /// <summary>
    /// Picks a point in the box at least 2 units from this spawner's earlier picks; after 100 tries
    /// the last candidate is used even if it is too close. On the first call the list is empty, so
    /// the first candidate is always accepted.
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
                if (Vector3.Distance(spawnPosition, position) < 2f)
                {
                    positionIsValid = false;
                    break;
                }
            }

            attempts++;

            if (attempts >= 100)
            {
                Debug.LogWarning("Max attempts reached while trying to find a valid position for boss spawn.");
                break;
            }

        } while (!positionIsValid);

        spawnedPositions.Add(spawnPosition);
        return spawnPosition;
    }
}
