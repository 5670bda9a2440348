/*
 * When the player touches this portal, it moves the player to the area TeleportManager holds and
 * switches the camera confiner to a boundary. It then destroys the portal, so each portal works
 * once.
 */
using Cinemachine;
using UnityEngine;

public class PortalController : MonoBehaviour
{
    private CinemachineConfiner confiner;
    private PolygonCollider2D mapBoundary;

    private void Start()
    {
        confiner = Object.FindObjectOfType<CinemachineConfiner>();
        // Cached at Start; the confiner receives this value, while the player is placed using the
        // area read again on contact.
        mapBoundary = TeleportManager.Instance.teleportArea;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            PolygonCollider2D teleportArea = TeleportManager.Instance.teleportArea;
            if (teleportArea != null)
            {
                other.transform.position = teleportArea.bounds.center;

                Debug.Log("Player teleported!");

                confiner.m_BoundingShape2D = mapBoundary;

                // Destroy the portal immediately after the collision is detected
               Destroy(gameObject);
            }
            else
            {
                Debug.LogWarning("Teleport area is not assigned in TeleportManager.");
            }
        }
    }
}
