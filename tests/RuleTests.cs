/*
 * Checks the edge rules the job tests lean on, mostly through the captured log: an unknown
 * character name, a second portal spawn, battle buttons pressed too early or outside a battle,
 * defense above an enemy's damage, and ending a battle during the enemy's turn.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class RuleTests : Play
{
    [Fact]
    public void SwitchingToAnUnknownCharacterKeepsTheCurrentOne()
    {
        NewGame();
        GameObject current = Player;
        Object.FindObjectOfType<CharacterManager>().SwitchCharacter("Nobody");
        Game.Frame();
        // The current character survives and stays current, and an error is logged.
        Assert.True(current != null);
        Assert.Same(current, Player);
        Assert.Contains("Error: Character Nobody not found in available characters.", Log);
    }

    [Fact]
    public void ASecondSpawnPortalDoesNothing()
    {
        NewGame();
        PortalSpawner spawner = Object.FindObjectOfType<PortalSpawner>();
        spawner.SpawnPortal();
        spawner.SpawnPortal();
        Game.Frame();
        Assert.Single(Object.FindObjectsOfType<PortalController>());
        Assert.Contains("Warning: Portal has already been spawned.", Log);
    }

    [Fact]
    public void BattleButtonsDoNothingBeforeTheDelayedStartOrOutsideABattle()
    {
        Game.Click("Play");
        Game.Frame();
        TurnManager turns = Object.FindObjectOfType<TurnManager>();
        // Pressed in the first frame, the attack button does nothing, not even log a line; after
        // 1.1 seconds both buttons answer outside a battle with a log line.
        turns.attackButton.onClick.Invoke();
        Assert.DoesNotContain("AttackButton pressed", Log);
        Game.Wait(1.1f);
        turns.attackButton.onClick.Invoke();
        turns.healButton.onClick.Invoke();
        Assert.Contains("AttackButton pressed, but not in combat.", Log);
        Assert.Contains("HealButton pressed, but not in combat.", Log);
    }

    [Fact]
    public void AnEnemyBelowThePlayersDefenseDealsNoDamage()
    {
        NewGame();
        EnterDungeon();
        // 50 defense is above the enemy's 10 damage, and the hit is floored at 0.
        Stats(Player).Defense = 50;
        WalkIntoEnemy();
        Game.Click("Attack");
        Game.Wait(3.2f);
        Assert.Contains("Player takes 0 damage. Current HP: 100", Log);
    }

    [Fact]
    public void TheEndOfABattleWaitsForARunningEnemyTurn()
    {
        NewGame();
        EnterDungeon();
        // Speed 99 gives the enemy the first turn, and EndCombat is called while that turn runs.
        foreach (GameObject enemy in Enemies) Stats(enemy).Speed = 99;
        WalkIntoEnemy();
        Assert.Contains("Enemy starts first!", Log);
        Object.FindObjectOfType<CombatManager>().EndCombat();
        Game.Wait(0.5f);
        Assert.Contains("Combat ended.", Log);
        Assert.DoesNotContain("Combat ends.", Log);
    }
}
