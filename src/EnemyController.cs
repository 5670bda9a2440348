/*
 * Runs an enemy's attack on the player. ApplyDamageToPlayer starts a coroutine that triggers the
 * attack animation and waits. It then subtracts the player's defense from this enemy's damage,
 * applies the result and shows a popup. If the player's HP falls to zero or below, it ends combat
 * through CombatManager. Both sides' stats come from their StatsManager components.
 */
using System.Collections;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public GameObject damagePopupPrefab;
    private StatsManager statsManager;
    private Animator animator;

    void Start()
    {
        statsManager = GetComponent<StatsManager>();
        animator = GetComponent<Animator>();
    }

    public void ApplyDamageToPlayer(GameObject player)
    {
        if (player != null)
        {
            StartCoroutine(PlayAttackAnimationAndDealDamage(player));
        }
    }

    private IEnumerator PlayAttackAnimationAndDealDamage(GameObject player)
    {
        // Playing attack animation
        if (animator != null)
        {
            animator.SetTrigger("Attack");
            // Waits for the length of the layer-0 state the animator reports at this moment;
            // without an animator, damage is applied in the same frame.
            yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);
        }

        // Applying damage to player
        PlayerActionsController player_script = player.GetComponent<PlayerActionsController>();
        if (player_script != null)
        {
            StatsManager playerStats = player_script.GetComponent<StatsManager>();
            if (playerStats != null && statsManager != null)
            {
                int damageDealt = statsManager.Damage - playerStats.Defense;
                // Clamped so that high defense deals no damage: Damage 5 against Defense 8 gives
                // -3, which becomes 0.
                if (damageDealt < 0) damageDealt = 0;
                playerStats.TakeDamage(damageDealt);
                Debug.Log($"Player takes {damageDealt} damage. Current HP: {playerStats.CurrentHP}");
                // The popup appears at the player's position and shows the clamped amount, so it
                // can read 0.
                ShowDamagePopup(damageDealt, player.transform.position);

                if (playerStats.CurrentHP <= 0)
                {
                    Debug.Log("Player defeated. Enemy wins the combat.");
                    CombatManager combatManager = FindObjectOfType<CombatManager>();
                    if (combatManager != null)
                    {
                        combatManager.EndCombat();
                    }
                }
            }
        }

        // Return to idle animation
        if (animator != null)
        {
            // Sent after every attack, including one that defeats the player, so the animator is
            // always asked to go idle.
            animator.SetTrigger("Idle");
        }
    }

    void ShowDamagePopup(int damageAmount, Vector3 position)
    {
        Debug.Log("ShowDamagePopup called.");
        if (damagePopupPrefab != null)
        {
            GameObject popup = Instantiate(damagePopupPrefab, position, Quaternion.identity);
            DamagePopup damagePopup = popup.GetComponent<DamagePopup>();
            damagePopup.Setup(damageAmount);
        }
        else
        {
            Debug.LogError("DamagePopup prefab is not assigned in the inspector");
        }
    }
}
