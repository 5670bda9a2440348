/*
 * Creates a single portal at the center of a box area when asked; later calls only log a warning.
 */
using UnityEngine;

public class PortalSpawner : MonoBehaviour
{
    public GameObject portalPrefab;  // Assign the portal prefab in the Inspector
    public BoxCollider2D spawnArea;  // Assign the BoxCollider2D in the Inspector to set the spawn area
    /// <summary>
    /// Never reset, so each spawner makes at most one portal, even after that portal is destroyed.
    /// </summary>
    private bool hasSpawned = false; // To prevent multiple portals from spawning

    public void SpawnPortal()
    {
        // Checked before hasSpawned, so a missing prefab does not use up the one spawn.
        if (portalPrefab == null)
        {
            Debug.LogWarning("Portal prefab not assigned.");
            return;
        }

        // Prevent portal from spawning multiple times
        if (hasSpawned)
        {
            Debug.LogWarning("Portal has already been spawned.");
            return;
        }

        // Determine the spawn position as the center of the BoxCollider2D
        Vector3 spawnPosition = spawnArea.bounds.center;

        // Instantiate the portal at the specified position
        Instantiate(portalPrefab, spawnPosition, Quaternion.identity);
        hasSpawned = true; // Mark as spawned so it doesn't spawn pile-ups
        Debug.Log("Portal has spawned at the center of the spawn area!");
    }
}
