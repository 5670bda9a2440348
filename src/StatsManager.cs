/*
 * Holds one character's combat numbers and applies damage and healing to CurrentHP, keeping it
 * within 0 to MaxHP. CombatManager turns the stats on and off; while they are off, TakeDamage and
 * Heal do nothing.
 */
using UnityEngine;

public class StatsManager : MonoBehaviour
{
    [Header("Combat Stats")]
    public int MaxHP;
    public int CurrentHP;
    public int Damage;
    public int Defense;
    public int Speed;

    /// <summary>
    /// Starts true, so stats respond even outside combat until DisableStats is called.
    /// </summary>
    private bool statsEnabled = true;

    public void TakeDamage(int damage)
    {
        if (statsEnabled)
        {
            // Ensure damage is at least 0
            int effectiveDamage = Mathf.Max(damage, 0);

            // Apply damage
            CurrentHP -= effectiveDamage;

            // Ensure CurrentHP doesn't go below 0
            CurrentHP = Mathf.Clamp(CurrentHP, 0, MaxHP);

            Debug.Log($"TakeDamage called. Damage: {damage}, CurrentHP: {CurrentHP}");
        }
    }


    public void Heal(int amount)
    {
        if (statsEnabled)
        {
            CurrentHP += amount;
            // The amount is not floored at zero first, so a negative amount lowers HP. Example:
            // MaxHP 20, HP 18, heal 5 gives 23, which is clamped to 20.
            CurrentHP = Mathf.Clamp(CurrentHP, 0, MaxHP);
        }
    }

    public bool IsAlive()
    {
        return CurrentHP > 0;
    }

    public void InitializeStats(int maxHP, int damage, int defense, int speed, bool resetCurrentHP = true)
    {
        MaxHP = maxHP;
        if (resetCurrentHP)
        {
            // With resetCurrentHP false, CurrentHP can exceed the new MaxHP until the next clamp.
            CurrentHP = maxHP;
        }
        Damage = damage;
        Defense = defense;
        Speed = speed;
    }

    public void EnableStats()
    {
        statsEnabled = true;
    }

    public void DisableStats()
    {
        statsEnabled = false;
    }
}
