/*
 * Keeps run-wide battle counters in one instance that survives scene loads.
 * CombatManager.EndCombat increments them when an enemy or boss is removed.
 */
using UnityEngine;

public class GameProgress : MonoBehaviour
{
    public static GameProgress Instance { get; set; }
    public int EnemiesDefeated { get; set; }
    public int BossesDefeated { get; set; }
    public int Progress { get; set; }

    private void Awake()
    {
        // The first instance claims Instance; any later one destroys its whole GameObject, not
        // just this component.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            Debug.Log("GameProgress instance initialized.");
        }
        else
        {
            Debug.LogWarning("Duplicate GameProgress instance found. Destroying the new instance.");
            Destroy(gameObject);
        }
    }

    public void IncrementEnemiesDefeated()
    {
        EnemiesDefeated++;
        Debug.Log($"Enemies defeated: {EnemiesDefeated}");
    }

    public void IncrementBossesDefeated()
    {
        BossesDefeated++;
        Debug.Log($"Bosses defeated: {BossesDefeated}");
    }

    /// <summary>
    /// This is the only place in this class that writes Progress.
    /// </summary>
    public void ResetProgress()
    {
        EnemiesDefeated = 0;
        BossesDefeated = 0;
        Progress = 0;
        Debug.Log("Game progress has been reset.");
    }
}
