/*
 * Runs the turn loop of a battle. SetCombatState(true, enemy) stores both StatsManagers and picks
 * the first side by Speed. The attack and heal buttons start a player turn, and EndPlayerTurn
 * starts EnemyTurn a second later; the end of that turn gives control back to the player.
 * isTurnInProgress marks an enemy turn from its start until its end, which blocks a second
 * overlapping turn and holds the end-of-combat coroutine. Button listeners and the player
 * reference are set up one second after Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TurnManager : MonoBehaviour
{
    public Button attackButton;
    public Button healButton;
    /// <summary>
    /// Gates the button handlers and decides whether an enemy turn hands control back.
    /// </summary>
    private bool isInCombat = false;
    private bool isTurnInProgress = false;
    /// <summary>
    /// The attack target; once combat ends, CombatManager passes the player here.
    /// </summary>
    private GameObject enemy;
    private PlayerActionsController playerActionsController;
    private StatsManager playerStats;
    private StatsManager enemyStats;

    void Start()
    {
        // Wait for a moment before initializing references and registering events
        StartCoroutine(DelayedStart());
    }

    private IEnumerator DelayedStart()
    {
        // Wait for 1 second before executing the setup code
        yield return new WaitForSeconds(1f);

        // Until this delay passes, the buttons have no listeners and clicks do nothing.
        if (attackButton != null)
        {
            attackButton.onClick.AddListener(OnAttackButtonPressed);
        }

        if (healButton != null)
        {
            healButton.onClick.AddListener(OnHealButtonPressed);
        }

        // Find the player in the scene
        playerActionsController = FindObjectOfType<PlayerActionsController>();
        // FindObjectOfType returns the first such controller; UpdatePlayerActionsController can
        // replace it later.
        if (playerActionsController != null)
        {
            playerStats = playerActionsController.GetComponent<StatsManager>();
            if (playerStats == null)
            {
                Debug.LogError("Start: Player does not have a StatsManager component!");
            }
        }
        else
        {
            Debug.LogError("Start: PlayerActionsController is not found!");
        }
    }

    void Update()
    {
    }
    private void OnAttackButtonPressed()
    {
        
        if (isInCombat)
        {
            if (playerActionsController != null && enemy != null)
            {
                // Both buttons are disabled now, so a turn takes one action; EndPlayerTurn passes
                // the turn a second later.
                DisableAttackButton();
                DisableHealButton();
                playerActionsController.Attack(enemy);
                // Started only when a controller and an enemy exist; otherwise only the log below
                // runs and no turn passes.
                StartCoroutine(EndPlayerTurn());
            }
            Debug.Log("AttackButton pressed. Player performs an action.");

        }
        else
        {
            Debug.Log("AttackButton pressed, but not in combat.");
        }
    }

    private void OnHealButtonPressed()
    {
        if (isInCombat)
        {
            if (playerActionsController != null)
            {
                DisableAttackButton();
                DisableHealButton();
                playerActionsController.Heal();
                StartCoroutine(EndPlayerTurn());
            }
            Debug.Log("HealButton pressed. Player performs a healing action.");
        }
        else
        {
            Debug.Log("HealButton pressed, but not in combat.");
        }
    }

    public void SetCombatState(bool combatState, GameObject enemyTarget)
    {
        isInCombat = combatState;
        enemy = enemyTarget;

        // isInCombat and enemy are stored before these checks, so an early return leaves them set
        // while no turn order or end coroutine starts.
        if (enemy != null)
        {
            enemyStats = enemy.GetComponent<StatsManager>();
            if (enemyStats == null)
            {
                Debug.LogError("SetCombatState: Enemy does not have a StatsManager component!");
                return;
            }
            Debug.Log($"SetCombatState: Enemy set to {enemy.name} with {enemyStats.CurrentHP} HP");
        }
        else
        {
            Debug.LogError("SetCombatState called with a null enemyTarget!");
            return;
        }

        if (playerActionsController != null)
        {
            playerStats = playerActionsController.GetComponent<StatsManager>();
            if (playerStats == null)
            {
                Debug.LogError("SetCombatState: Player does not have a StatsManager component!");
                return;
            }
            playerActionsController.SetCombatState(combatState);
        }
        else
        {
            Debug.LogError("SetCombatState: playerActionsController is null!");
            return;
        }

        if (isInCombat)
        {
            DetermineTurnOrder();
        }
        else
        {
            // Waits for any enemy turn still running, then re-enables the buttons and movement.
            StartCoroutine(EndCombat());
        }
    }
    private void DetermineTurnOrder()
    {
        if (playerStats != null && enemyStats != null)
        {
            Debug.Log($"DetermineTurnOrder: Player Speed = {playerStats.Speed}, Enemy Speed = {enemyStats.Speed}");
            // Ties go to the player: speeds of 5 and 5 give the player the first move.
            if (playerStats.Speed >= enemyStats.Speed)
            {
                EnablePlayerActions();
                Debug.Log("Player starts first!");
            
            }
            else if (!isTurnInProgress)
            {
                
                // The isTurnInProgress check keeps a repeated SetCombatState(true) from starting a
                // second enemy turn. EnemyTurn sets that flag before its first yield, so a call
                // made right afterwards already sees it.
                Debug.Log("Enemy starts first!");
                StartCoroutine(EnemyTurn());
            }
            
            
        }
        else
        {
            Debug.LogError("DetermineTurnOrder: Missing playerStats or enemyStats!");
        }
    }

    private IEnumerator EnemyTurn()
    {
        // Set before the first yield, so the flag is visible as soon as StartCoroutine returns.
        isTurnInProgress = true;
        DisablePlayerActions();

        yield return new WaitForSeconds(1f); // Add delay for enemy turn

        if (enemy != null && playerActionsController != null)
        {
            EnemyController enemyController = enemy.GetComponent<EnemyController>();
            if (enemyController != null)
            {
                Debug.Log("Enemy is attacking the player!");
                // Damage is handled by EnemyController, which receives the player's GameObject as
                // its target.
                enemyController.ApplyDamageToPlayer(playerActionsController.gameObject);
                yield return new WaitForSeconds(1f); // Wait for attack to play out
               
                
            }
            else
            {
                Debug.LogError("EnemyController component missing on enemy!");
            }
        }
        else
        {
            Debug.LogError("Enemy object is null during enemy turn!");
        }

        // If combat ended during the waits, control is not handed back here; clearing the flag
        // lets EndCombat hand it back.
        if (isInCombat)
        {
            EndEnemyTurn();
        }
        isTurnInProgress = false;
    }

    /// <summary>
    /// Runs after each player action; the one-second wait lets the action play out before the
    /// buttons lock and the enemy moves.
    /// </summary>
    public IEnumerator EndPlayerTurn()
    {
        yield return new WaitForSeconds(1f);
        Debug.Log("Player's turn ends.");
        if (isInCombat)
        {
            DisablePlayerActions();
        }
        // Skipped while an enemy turn is running, so this path never starts two overlapping enemy
        // turns.
        if (isInCombat && !isTurnInProgress)
        {
            StartCoroutine(EnemyTurn());
        }
    }

    private void EndEnemyTurn()
    {
        Debug.Log("Enemy's turn ends.");
        EnablePlayerActions();
        // Cleared after the buttons return, which also releases the wait loop in EndCombat.
        isTurnInProgress = false;
    }

    private IEnumerator EndCombat()
    {
        // Checked once per frame.
        while (isTurnInProgress)
        {
            yield return null;
        }
        Debug.Log("Combat ends.");
        EnablePlayerMovement();
        EnablePlayerActions();
    }

    public void DisableAttackButton()
    {
        if (attackButton != null)
        {
            attackButton.interactable = false;
        }
    }

    public void EnableAttackButton()
    {
        if (attackButton != null)
        {
            attackButton.interactable = true;
        }
    }

    public void DisableHealButton()
    {
        if (healButton != null)
        {
            healButton.interactable = false;
        }
    }

    public void EnableHealButton()
    {
        if (healButton != null)
        {
            healButton.interactable = true;
        }
    }

    /// <summary>
    /// Locks both buttons and the player controller's movement while it is not the player's turn.
    /// </summary>
    private void DisablePlayerActions()
    {
        DisableAttackButton();
        DisableHealButton();

        if (playerActionsController != null)
        {
            playerActionsController.SetCanMove(false);
        }
    }

    private void EnablePlayerActions()
    {
        EnableAttackButton();
        EnableHealButton();

        if (playerActionsController != null)
        {
            playerActionsController.SetCanMove(true);
        }
    }

   
    /// <summary>
    /// Unlike EnablePlayerActions, this leaves the buttons alone.
    /// </summary>
    private void EnablePlayerMovement()
    {
        if (playerActionsController != null)
        {
            playerActionsController.SetCanMove(true);
        }
    }

    /// <summary>
    /// CombatManager and CombatTrigger call this so turns use the player who is actually in combat;
    /// playerStats is refreshed along with it.
    /// </summary>
    public void UpdatePlayerActionsController(PlayerActionsController newPlayerActionsController)
    {
        playerActionsController = newPlayerActionsController;

        if (playerActionsController != null)
        {
            // Find the player’s StatsManager component
            playerStats = playerActionsController.GetComponent<StatsManager>();
            if (playerStats == null)
            {
                Debug.LogError("UpdatePlayerActionsController: Player does not have a StatsManager component!");
                return;
            }
        }
        else
        {
            Debug.LogError("UpdatePlayerActionsController: newPlayerActionsController is null!");
        }
    }


    public bool HasPlayerActionsController()
    {
        return playerActionsController != null;
    }
}
