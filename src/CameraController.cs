/*
 * Makes the scene's first Cinemachine virtual camera follow the object tagged Player, found once
 * at Start. UpdateFollowTarget lets other code point the camera elsewhere later.
 */
using UnityEngine;
using Cinemachine;

public class CameraController : MonoBehaviour
{
    private CinemachineVirtualCamera virtualCamera;

    void Start()
    {
        // Find the CinemachineVirtualCamera in the scene
        virtualCamera = Object.FindObjectOfType<CinemachineVirtualCamera>();

        if (virtualCamera != null)
        {
            // Find the player by tag and set it as the follow target
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            // Follow holds the transform, so the player's later retag to InCombat does not change
            // the camera target.
            if (player != null)
            {
                virtualCamera.Follow = player.transform;
            }
            else
            {
                Debug.LogError("Player GameObject with tag 'Player' not found.");
            }
        }
        else
        {
            Debug.LogError("CinemachineVirtualCamera not found in the scene.");
        }
    }

    // Optional method to update the Follow target dynamically if needed
    public void UpdateFollowTarget(Transform newTarget)
    {
        // Needs Start to have run first; before that, virtualCamera is null and only the error is
        // logged.
        if (virtualCamera != null)
        {
            virtualCamera.Follow = newTarget;
        }
        else
        {
            Debug.LogError("CinemachineVirtualCamera not found in the scene.");
        }
    }

    void Update()
    {

    }
}
