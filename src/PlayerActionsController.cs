/*
 * Handles the player's combat actions. Attack turns to face the enemy and starts the attack
 * animation. Damage is applied only when OnAttackAnimationComplete is called afterwards, which
 * also re-enables the TurnManager's attack button. Heal restores a fraction of max HP. Both
 * actions do nothing unless SetCombatState(true) has been called. Damage and heal amounts are
 * shown as popups from one prefab, with heals in green.
 */
using UnityEngine;

public class PlayerActionsController : MonoBehaviour
{
    public GameObject damagePopupPrefab;
    private TurnManager turnManager;
    private StatsManager statsManager;
    private CombatManager combatManager;
    private GameObject currentEnemy;
    /// <summary>
    /// Set by Attack and cleared by OnAttackAnimationComplete; while it is set, further Attack
    /// calls are ignored.
    /// </summary>
    private bool isAttacking = false;
    private bool isFacingRight = true;
    private bool isInCombat = false;
    private Animator animator;

    void Start()
    {
        InitializeReferences();
    }

    /// <summary>
    /// Public so it can be called again; it looks up the scene's TurnManager and CombatManager and
    /// this object's stats and animator.
    /// </summary>
    public void InitializeReferences()
    {
        turnManager = FindObjectOfType<TurnManager>();
        statsManager = GetComponent<StatsManager>();
        combatManager = FindObjectOfType<CombatManager>();
        animator = GetComponent<Animator>();
    }

    public void Attack(GameObject enemy)
    {
        if (isInCombat && !isAttacking)
        {
            isAttacking = true;
            // Stored so the completion callback knows which enemy to damage.
            currentEnemy = enemy;

            Vector3 direction = enemy.transform.position - transform.position;
            // Flips only when the enemy is on the other side; an enemy at the same x leaves the
            // facing unchanged.
            if (direction.x > 0 && !isFacingRight)
            {
                Flip();
            }
            else if (direction.x < 0 && isFacingRight)
            {
                Flip();
            }

            animator.SetBool("IsAttacking", true);
            Debug.Log("Player performs Attack1 animation.");
        }
    }

    public void OnAttackAnimationComplete()
    {
        isAttacking = false;
        animator.SetBool("IsAttacking", false);
        Debug.Log("Attack1 animation complete.");

        ApplyDamageToEnemy(currentEnemy);

        if (turnManager != null)
        {
            turnManager.EnableAttackButton();
        }
    }

    void ApplyDamageToEnemy(GameObject enemy)
    {
        StatsManager enemyStats = enemy.GetComponent<StatsManager>();
        if (enemyStats != null && statsManager != null)
        {
            // Attack damage minus enemy defense, e.g. 12 against 4 deals 8.
            int damageDealt = statsManager.Damage - enemyStats.Defense;
            enemyStats.TakeDamage(damageDealt);

            Debug.Log($"Enemy takes {damageDealt} damage. Current HP: {enemyStats.CurrentHP}");
            ShowDamagePopup(damageDealt, enemy.transform.position);

            // Any defeated enemy ends combat through CombatManager.
            if (enemyStats.CurrentHP <= 0)
            {
                Debug.Log("Enemy defeated. Player wins the combat.");
                if (combatManager != null)
                {
                    combatManager.EndCombat();
                }
            }
        }
    }

    void ShowDamagePopup(int damageAmount, Vector3 position)
    {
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

    void ShowHealingPopup(int healAmount, Vector3 position)
    {
        if (damagePopupPrefab != null)
        {
            GameObject popup = Instantiate(damagePopupPrefab, position, Quaternion.identity);
            DamagePopup damagePopup = popup.GetComponent<DamagePopup>();
            damagePopup.Setup(healAmount);
            // Colored green after Setup to mark the number as healing.
            damagePopup.textMesh.color = Color.green;
        }
        else
        {
            Debug.LogError("DamagePopup prefab is not assigned in the inspector");
        }
    }

    public void Heal()
    {
        if (isInCombat)
        {
            // 15% of max HP, rounded down: MaxHP 100 heals 15, and MaxHP 6 heals 0.
            int healAmount = Mathf.FloorToInt(statsManager.MaxHP * 0.15f);
            statsManager.Heal(healAmount);
            Debug.Log($"Player heals for {healAmount} HP. Current HP: {statsManager.CurrentHP}");
            ShowHealingPopup(healAmount, transform.position);
        }
    }

    public void SetCanMove(bool value)
    {
        if (animator != null)
        {
            animator.SetFloat("Move", 0);
        }
    }

    public void SetCombatState(bool inCombat)
    {
        isInCombat = inCombat;
        animator.SetBool("isInCombat", inCombat);

        if (inCombat)
        {
            animator.SetFloat("Move", 0);
        }
    }

    void Flip()
    {
        isFacingRight = !isFacingRight;
        // Mirroring the x scale also mirrors child objects; isFacingRight tracks which way the
        // sprite now faces.
        Vector3 localScale = transform.localScale;
        localScale.x *= -1;
        transform.localScale = localScale;
    }
}
