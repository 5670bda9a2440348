/*
 * Tracks the fighters of one battle and ends it. CombatTrigger adds the player and then the enemy
 * through AddCharacterToCombat. Each add enables the character's stats, retags it "InCombat" and
 * updates HPDisplay. Once both a PlayerMovement object and an EnemyRandomWalk object are tagged,
 * it tells TurnManager that combat has started. SetCombatTrigger must run before EndCombat, which
 * does nothing without it. EndCombat returns the player to the stored spot, restores tags, counts
 * and destroys the enemy, hides the combat view, unfreezes walkers and tells TurnManager that
 * combat is over.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CombatManager : MonoBehaviour
{
    /// <summary>
    /// Fighters of the current battle, without duplicates; only EndCombat clears it.
    /// </summary>
    private List<GameObject> charactersInCombat;
    private CombatTrigger currentCombatTrigger;
    private TurnManager turnManager;
    private HPDisplay hpDisplay;  // Reference to HPDisplay
    /// <summary>
    /// Set true once both sides are tagged InCombat, and set false only at the end of EndCombat.
    /// </summary>
    private bool isInCombat = false;

    void Awake()
    {
        charactersInCombat = new List<GameObject>();
        // Both lookups run once in Awake; if either object is absent, the null reference is
        // checked before each use.
        turnManager = FindObjectOfType<TurnManager>();
        hpDisplay = FindObjectOfType<HPDisplay>();  // Find the HPDisplay in the scene
    }

    public void AddCharacterToCombat(GameObject character)
    {
        // Ensure the character has the correct tag before adding it to combat
        if (character.CompareTag("Player") || character.CompareTag("Enemy") || character.CompareTag("Boss"))
        {
            // SetInCombatTag below changes the tag, so a character passed in again fails the tag
            // test above and skips this block entirely.
            if (!charactersInCombat.Contains(character))
            {
                charactersInCombat.Add(character);
                // Enabling stats lets TakeDamage and Heal act on this character during the fight.
                EnableCharacterStats(character);
                SetInCombatTag(character);
                Debug.Log("Character " + character.name + " with tag " + character.tag + " added to combat.");

                // If the character is a player, update the turn manager
                if (character.CompareTag("Player"))
                {
                    PlayerActionsController playerActionsController = character.GetComponent<PlayerActionsController>();
                    if (playerActionsController != null && turnManager != null)
                    {
                        turnManager.UpdatePlayerActionsController(playerActionsController);
                    }
                    else
                    {
                        Debug.LogError("PlayerActionsController is not found on the player!");
                    }
                }

                // Set both combatants in HPDisplay
                if (hpDisplay != null)
                {
                    // Sides are picked by component, not tag, because both now carry InCombat.
                    // After the player's add only the player is present, so enemy is null here;
                    // the enemy's add then supplies both.
                    GameObject player = charactersInCombat.FirstOrDefault(c => c.GetComponent<PlayerMovement>() != null);
                    GameObject enemy = charactersInCombat.FirstOrDefault(c => c.GetComponent<EnemyRandomWalk>() != null);
                    hpDisplay.SetCombatants(player, enemy);
                }
                else
                {
                    Debug.LogError("HPDisplay reference is null!");
                }

            }
        }

        // Check if the player and the enemy/boss are in combat
        if (charactersInCombat.Exists(c => c.CompareTag("InCombat") && c.GetComponent<PlayerMovement>() != null))
        {
            // This check runs on every call, even when nothing was added. From CombatTrigger it
            // first succeeds on the enemy's add, when both sides are tagged.
            if (charactersInCombat.Exists(c => c.CompareTag("InCombat") && c.GetComponent<EnemyRandomWalk>() != null))
            {
                isInCombat = true;
                GameObject enemy = charactersInCombat.First(c => c.GetComponent<EnemyRandomWalk>() != null);

                // Inform the TurnManager of the new combat state
                if (turnManager != null)
                {
                    // With true, TurnManager compares Speed to pick who moves first.
                    turnManager.SetCombatState(true, enemy);
                }
            }
        }
    }
    /// <summary>
    /// Only disables stats; the tag, isInCombat and TurnManager are left untouched.
    /// </summary>
    public void RemoveCharacterFromCombat(GameObject character)
    {
        if (charactersInCombat.Contains(character))
        {
            charactersInCombat.Remove(character);
            DisableCharacterStats(character);
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so changes made by callers alter this battle's roster.
    /// </summary>
    public List<GameObject> GetCharactersInCombat()
    {
        return charactersInCombat;
    }

    public void SetCombatTrigger(CombatTrigger combatTrigger)
    {
        currentCombatTrigger = combatTrigger;
    }

    /// <summary>
    /// The player's return spot comes from the trigger, so nothing happens until SetCombatTrigger
    /// has been called.
    /// </summary>
    public void EndCombat()
    {
        if (currentCombatTrigger != null)
        {
            // Move back active player to original position
            GameObject player = charactersInCombat.FirstOrDefault(c => (c.CompareTag("Player") || c.CompareTag("InCombat")) && c.GetComponent<PlayerMovement>() != null);
            // The tag test also accepts InCombat because AddCharacterToCombat retagged the player.
            if (player != null)
            {
                player.transform.position = currentCombatTrigger.GetPlayerOriginalPosition();

                // Reset the player's state if necessary
                PlayerMovement playerMovement = player.GetComponent<PlayerMovement>();
                if (playerMovement != null)
                {
                    playerMovement.SetCombatState(false);
                }

                // Rebuilds the Player tag from the PlayerMovement component, so tag-based lookups
                // find the player again.
                RemoveInCombatTag(player);
            }

            // Check for enemies or bosses in combat that are active
            GameObject enemyOrBoss = charactersInCombat.FirstOrDefault(c => (c.CompareTag("Enemy") || c.CompareTag("Boss") || c.CompareTag("InCombat")) && c.GetComponent<EnemyRandomWalk>() != null);
            if (enemyOrBoss != null)
            {
                // The tag must be restored before the checks below; while it still reads InCombat,
                // neither counter would increase. A BossController gets Boss, and any other walker
                // gets Enemy.
                RemoveInCombatTag(enemyOrBoss);
                if (enemyOrBoss.CompareTag("Boss"))
                {
                    GameProgress.Instance.IncrementBossesDefeated();
                }
                else if (enemyOrBoss.CompareTag("Enemy"))
                {
                    GameProgress.Instance.IncrementEnemiesDefeated();
                }
                // Unity removes the object at the end of the frame, after the remaining steps here
                // have run.
                Destroy(enemyOrBoss);
            }

            // Clear the list
            charactersInCombat.Clear();

            // Find and deactivate CombatMapTransition to hide CombatCam
            CombatMapTransition combatTransition = FindObjectOfType<CombatMapTransition>();
            if (combatTransition != null)
            {
                // Hides both the combat camera and the combat UI.
                combatTransition.DeactivateCombatCam();
            }

            // Enable movement for all EnemyRandomWalk scripts in the scene
            foreach (EnemyRandomWalk enemyWalk in FindObjectsOfType<EnemyRandomWalk>())
            {
                // Unfreezes every walker, including those that CombatTrigger froze outside the
                // fight.
                enemyWalk.SetCanMove(true);
            }

            Debug.Log("Combat ended. Player returned to original position and enemy destroyed.");

            // Reset the combat state in the TurnManager
            if (turnManager != null)
            {
                // The player is passed as the target, so TurnManager's enemy and enemyStats then
                // point at the player. With false, it starts its end-of-combat coroutine. A null
                // player makes SetCombatState return before that step.
                turnManager.SetCombatState(false, player);
            }

            isInCombat = false;
        }
    }

    /// <summary>
    /// Characters without a StatsManager are skipped.
    /// </summary>
    private void EnableCharacterStats(GameObject character)
    {
        StatsManager stats = character.GetComponent<StatsManager>();
        if (stats != null)
        {
            stats.EnableStats();
        }
    }

    private void DisableCharacterStats(GameObject character)
    {
        StatsManager stats = character.GetComponent<StatsManager>();
        if (stats != null)
        {
            stats.DisableStats();
        }
    }

    public void SetInCombatTag(GameObject character)
    {
        if (character != null)
        {
            // The original tag is not saved; RemoveInCombatTag rebuilds it from the components.
            character.tag = "InCombat";
            Debug.Log("Character " + character.name + " is now tagged as InCombat.");
        }
    }

    public void RemoveInCombatTag(GameObject character)
    {
        // Objects not tagged InCombat are left unchanged. An InCombat object with neither
        // component keeps the InCombat tag.
        if (character != null && character.CompareTag("InCombat"))
        {
            // Revert to original tag based on the character type
            if (character.GetComponent<PlayerMovement>() != null)
            {
                character.tag = "Player";
            }
            else if (character.GetComponent<EnemyRandomWalk>() != null)
            {
                if (character.GetComponent<BossController>() != null)
                {
                    character.tag = "Boss";
                }
                else
                {
                    character.tag = "Enemy";
                }
            }
            Debug.Log("Character " + character.name + " is no longer tagged as InCombat.");
        }
    }

    public bool IsInCombat()
    {
        return isInCombat;
    }
}
