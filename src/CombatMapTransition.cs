/*
 * Holds the combat camera and combat UI objects and switches them together. Both start hidden,
 * CombatTrigger shows them when a battle starts, and CombatManager.EndCombat hides them.
 * Unassigned references are skipped, so either one can be left empty.
 */
using UnityEngine;

public class CombatMapTransition : MonoBehaviour
{
    public GameObject combatCam;    // Reference to the CombatCam GameObject
    public GameObject combatUI;     // Reference to the CombatUICanvas GameObject

    // Start is called once before the first frame update
    void Start()
    {
        // Ensure combatCam and combatUI are assigned and initially disabled
        if (combatCam != null)
        {
            combatCam.SetActive(false);  // Make sure CombatCam is inactive at the start
        }

        if (combatUI != null)
        {
            combatUI.SetActive(false);  // Make sure CombatUICanvas is inactive at the start
        }
    }

    // Method to switch to CombatCam
    public void ActivateCombatCam()
    {
        if (combatCam != null)
        {
            combatCam.SetActive(true);   // Enable CombatCam
            Debug.Log("CombatCam activated.");
        }

        if (combatUI != null)
        {
            combatUI.SetActive(true);    // Enable CombatUICanvas
            Debug.Log("CombatUI activated.");
        }
    }

    public void DeactivateCombatCam()
    {
        if (combatCam != null)
        {
            // Hidden in the same way they were shown; nothing in this class records whether combat
            // is active.
            combatCam.SetActive(false);
            Debug.Log("CombatCam deactivated.");
        }

        if (combatUI != null)
        {
            combatUI.SetActive(false);
            Debug.Log("CombatUI deactivated.");
        }
    }

}
