/*
 * Shows the current and maximum HP of a player and an enemy passed to SetCombatants, refreshing
 * both texts every frame. A null argument leaves the stored stats for that side unchanged. A side
 * with no stats yet leaves its text untouched.
 */
using UnityEngine;
using TMPro;

public class HPDisplay : MonoBehaviour
{
    public TextMeshProUGUI playerHPText;
    public TextMeshProUGUI enemyHPText;

    private StatsManager playerStatsManager;
    private StatsManager enemyStatsManager;

    public void SetCombatants(GameObject player, GameObject enemy)
    {
        if (player != null)
        {
            playerStatsManager = player.GetComponent<StatsManager>();
        }

        if (enemy != null)
        {
            enemyStatsManager = enemy.GetComponent<StatsManager>();
        }
    }

    private void Update()
    {
        if (playerStatsManager != null)
        {
            playerHPText.text = $"{playerStatsManager.CurrentHP} / {playerStatsManager.MaxHP}";
        }

        if (enemyStatsManager != null)
        {
            enemyHPText.text = $"{enemyStatsManager.CurrentHP} / {enemyStatsManager.MaxHP}";
        }
    }
}
