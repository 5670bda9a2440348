/*
 * Sits on an enemy and starts a battle when the player's collider enters its trigger. It stores
 * where the player stood, moves both fighters to fixed arena spots and turns them to face each
 * other. It then shows the combat view, registers both fighters and then itself with
 * CombatManager, informs TurnManager, and freezes every other walker and player. CombatManager
 * later reads the stored spot through GetPlayerOriginalPosition to send the player back.
 */
using UnityEngine;

public class CombatTrigger : MonoBehaviour
{
    /// <summary>
    /// Each enemy's trigger keeps its own copy, overwritten every time the player touches that
    /// enemy.
    /// </summary>
    private Vector3 playerOriginalPosition;
    /// <summary>
    /// The player stands on the left and the enemy ten units to the right at the same height.
    /// </summary>
    private Vector3 playerCombatPosition = new Vector3(-5, 11.5f, 0);
    private Vector3 enemyCombatPosition = new Vector3(5, 11.5f, 0);

    private TurnManager turnManager;

    void Start()
    {
        turnManager = FindObjectOfType<TurnManager>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            GameObject player = other.gameObject;
            GameObject enemy = gameObject;
            
            // Captured before MoveToCombat, so the return spot is the map position and not the
            // arena.
            playerOriginalPosition = player.transform.position;

            MoveToCombat(player, playerCombatPosition);
            MoveToCombat(enemy, enemyCombatPosition);
            

            PlayerMovement playerMovement = player.GetComponent<PlayerMovement>();
            if (playerMovement != null)
            {
                playerMovement.SetCombatState(true);
            }

            EnemyRandomWalk enemyWalk = enemy.GetComponent<EnemyRandomWalk>();
            // Keeps this enemy from walking off its arena spot.
            enemyWalk.SetCanMove(false);


            SetPlayerFacingRight(player);
            SetEnemyFacingLeft(enemy);

            

            Debug.Log("Combat triggered! Moving Player and Enemy to Combat Map.");

            // Find CombatMapTransition and activate CombatCam and CombatUI
            CombatMapTransition combatTransition = FindObjectOfType<CombatMapTransition>();
            if (combatTransition != null)
            {
                combatTransition.ActivateCombatCam();
            }

            // Add characters to CombatManager and set combat state
            CombatManager combatManager = FindObjectOfType<CombatManager>();
            if (combatManager != null)
            {
                combatManager.AddCharacterToCombat(player);
                combatManager.AddCharacterToCombat(enemy);
                // Registered after the adds; EndCombat acts only once this is set.
                combatManager.SetCombatTrigger(this);
            }

            // Get PlayerActionsController and pass the reference to TurnManager
            PlayerActionsController playerActionsController = player.GetComponent<PlayerActionsController>();
            if (turnManager != null)
            {
                if (playerActionsController != null)
                {
                    // CombatManager already made both calls when the enemy was added. Repeating
                    // SetCombatState(true) does not start a second enemy turn, because TurnManager
                    // checks isTurnInProgress.
                    turnManager.UpdatePlayerActionsController(playerActionsController);
                    turnManager.SetCombatState(true, enemy);
                }
                else
                {
                    Debug.LogError("PlayerActionsController is not found on the player!");
                }
            }

            FreezeAllOtherCharactersAndObjects();
        }
    }

    public Vector3 GetPlayerOriginalPosition()
    {
        return playerOriginalPosition;
    }

    private void MoveToCombat(GameObject character, Vector3 combatPosition)
    {
        if (character != null)
        {
            character.transform.position = combatPosition;
        }
    }

    private void SetPlayerFacingRight(GameObject player)
    {
        if (player != null)
        {
            Vector3 scale = player.transform.localScale;
            // A positive x scale faces right; only the sign is cleared, so the sprite keeps its
            // size.
            scale.x = Mathf.Abs(scale.x);
            player.transform.localScale = scale;
        }
    }

    private void SetEnemyFacingLeft(GameObject enemy)
    {
        if (enemy != null)
        {
            SpriteRenderer spriteRenderer = enemy.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.flipX = true; // Assuming the sprite is facing right by default
            }
        }
    }

    private void FreezeAllOtherCharactersAndObjects()
    {
        // Find all PlayerMovement scripts and disable movement for other players
        PlayerMovement[] allPlayers = FindObjectsOfType<PlayerMovement>();
        foreach (PlayerMovement player in allPlayers)
        {
            if (!player.isInCombat)  // Skip the player that is in combat
            {
                player.SetCanMove(false);  // Freeze movement for all other players
            }
        }

        // Find all EnemyRandomWalk scripts and disable movement for other enemies
        EnemyRandomWalk[] allEnemies = FindObjectsOfType<EnemyRandomWalk>();
        foreach (EnemyRandomWalk enemy in allEnemies)
        {
            // Equals compares objects, so every walker except this trigger's enemy is frozen.
            // CombatManager.EndCombat unfreezes all walkers, but the players frozen above are not
            // unfrozen there.
            if (!enemy.gameObject.Equals(gameObject))  // Only freeze if this is not the combat-triggered enemy
            {
                enemy.SetCanMove(false);  // Freeze movement for all other enemies
            }
        }
    }
}
