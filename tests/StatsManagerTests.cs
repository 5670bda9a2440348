/*
 * Unit tests of StatsManager on a bare object made with InitializeStats(20, 5, 2, 3), where the
 * tests take 20 as the maximum HP.
 */
using UnityEngine;
using Xunit;

public class StatsManagerTests
{
    static StatsManager Stats()
    {
        StatsManager stats = new GameObject("Fighter").AddComponent<StatsManager>();
        stats.InitializeStats(20, 5, 2, 3);
        return stats;
    }

    [Fact]
    public void DamageIsFlooredAtZeroAndHpStaysWithinZeroToMax()
    {
        StatsManager stats = Stats();
        stats.TakeDamage(-4);
        Assert.Equal(20, stats.CurrentHP);
        stats.TakeDamage(25);
        Assert.Equal(0, stats.CurrentHP);
        stats.Heal(30);
        Assert.Equal(20, stats.CurrentHP);
    }

    [Fact]
    public void DisabledStatsIgnoreDamageAndHealing()
    {
        StatsManager stats = Stats();
        // TakeDamage subtracts its argument as given, with none of the other stats taken off: 20 -
        // 8 = 12, and nothing after DisableStats changes it.
        stats.TakeDamage(8);
        stats.DisableStats();
        stats.TakeDamage(5);
        stats.Heal(5);
        Assert.Equal(12, stats.CurrentHP);
    }
}
