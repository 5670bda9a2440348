/*
 * Holds one scene-wide instance that exposes a teleport-area collider. Any later copy destroys its
 * whole GameObject in Awake, leaving the first instance in place.
 */
using UnityEngine;

public class TeleportManager : MonoBehaviour
{
    public static TeleportManager Instance { get; private set; }

    public PolygonCollider2D teleportArea;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }
}
