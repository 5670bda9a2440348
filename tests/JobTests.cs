/*
 * Plays the game's jobs end to end, one test each: the main menu, movement, dungeon spawns,
 * turn-based battles, the boss, character choice, the portal, saving and loading, and game over.
 * Each test starts from Play's fresh run with its own save folder and reaches the state it needs
 * through Play's helpers (NewGame, EnterDungeon, WalkIntoEnemy, Win). It lets time pass with
 * Game.Wait or Game.Frame, then checks scene objects, on-screen texts, stats, the captured log and
 * the save file. The expected numbers take the blue warrior as 100 HP, 25 damage and 5 defense,
 * and the dungeon foe as 40 HP, 10 damage and 5 defense.
 */
using System.IO;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job, driven through the scenes that the start builds.</summary>
public class JobTests : Play
{
    /// <summary>
    /// Tests only x and y, so z plays no part, and points on an edge count as inside: for a centre
    /// of (0, 0) and a size of (4, 4), that is -2 to 2 on each axis.
    /// </summary>
    static bool Inside(Bounds area, Vector3 p) => p.x >= area.min.x && p.x <= area.max.x && p.y >= area.min.y && p.y <= area.max.y;
    /// <summary>
    /// The 2D collider the camera confiner is bound to; its name tells which map the camera is held
    /// in.
    /// </summary>
    static Collider2D Confined => Object.FindObjectOfType<CinemachineConfiner>().m_BoundingShape2D;

    [Fact]
    public void MainMenuPlayStartsANewGameAndLoadNeedsASave()
    {
        // Each test's save folder starts empty, so Load finds no file, stays on scene 0 and logs
        // the missing-save warning.
        Game.Click("Load");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Contains("Warning: Không tìm thấy file save để load.", Log);

        // Any file at the save path, even an empty JSON object, must be gone once Play has opened
        // the game scene.
        File.WriteAllText(SavePath, "{}");
        Game.Click("Play");
        Assert.False(File.Exists(SavePath));
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal("Warrior_Blue", Player.GetComponent<CharacterIdentifier>().characterName);
    }

    [Fact]
    public void TheTutorialShowsAtStartAndItsButtonClosesIt()
    {
        Game.Click("Play");
        // The panel is checked one frame after Play.
        Game.Frame();
        Assert.True(Shown("TutorialPanel"));
        Game.Click("Close");
        Assert.False(Shown("TutorialPanel"));
    }

    [Fact]
    public void EscapeTogglesThePauseMenuWhoseTabsShowTheirPage()
    {
        NewGame();
        Assert.False(Shown("PauseMenu"));
        Game.Key(KeyCode.Escape);
        Assert.True(Shown("PauseMenu") && Shown("Page1") && !Shown("Page2"));
        Game.Click("Tab2");
        Assert.True(Shown("Page2") && !Shown("Page1") && !Shown("Page3"));
        // Only the chosen tab's image turns white; the other two stay gray.
        Assert.Equal(new[] { Color.gray, Color.white, Color.gray }, Object.FindObjectOfType<TabController>().tabImages.Select(i => i.color));
        Game.Key(KeyCode.Escape);
        Assert.False(Shown("PauseMenu"));
        // Escape reopens the menu so that its Exit button can be clicked; Exit must set Game.quit.
        Game.Key(KeyCode.Escape);
        Game.Click("Exit");
        Assert.True(Game.quit);
    }

    [Fact]
    public void MoveInputWalksAndTurnsTheCharacterAndTheCameraFollowsIt()
    {
        NewGame();
        Game.Move(-1, 0);
        Game.Wait(1);
        // From the start at x 0, one second of walking left must end between -5.5 and -4.5, so
        // about 5 units a second.
        Assert.InRange(Player.transform.position.x, -5.5f, -4.5f);
        // A negative x scale shows the character facing left, and moving right must flip it back
        // at once, with no wait.
        Assert.True(Player.transform.localScale.x < 0);
        Game.Move(1, 0);
        Assert.True(Player.transform.localScale.x > 0);
        Game.Move(0, 0);
        float x = Player.transform.position.x;
        Game.Wait(0.5f);
        // With no input, the player must not drift at all over half a second.
        Assert.Equal(x, Player.transform.position.x);
        Assert.Same(Player.transform, Object.FindObjectOfType<CinemachineVirtualCamera>().Follow);
    }

    [Fact]
    public void EnteringTheDungeonSpawnsItsEnemiesOnceAndTheyWanderInsideIt()
    {
        NewGame();
        EnterDungeon();
        EnemySpawn dungeon = GameObject.Find("Dungeon1").GetComponent<EnemySpawn>();
        Bounds area = dungeon.spawnArea.bounds;
        Vector3[] start = Enemies.Select(e => e.transform.position).ToArray();
        Assert.Equal(dungeon.numberOfEnemies, start.Length);
        Assert.All(start, p => Assert.True(Inside(area, p)));
        // Every pair of differing positions must be at least minDistance apart; the Where skips
        // positions equal to p.
        Assert.All(start, p => Assert.All(start.Where(q => !q.Equals(p)), q => Assert.True(Vector3.Distance(p, q) >= dungeon.minDistance)));

        // After 12 seconds the enemies must have moved, yet each must still be inside the spawn
        // area.
        Game.Wait(12);
        Vector3[] later = Enemies.Select(e => e.transform.position).ToArray();
        Assert.NotEqual(start, later);
        Assert.All(later, p => Assert.True(Inside(area, p)));

        // Entering a second time must not spawn more: the count and the static total both stay at
        // numberOfEnemies, which rests on NewRun having reset the total to 0.
        EnterDungeon();
        Assert.Equal(dungeon.numberOfEnemies, Enemies.Length);
        Assert.Equal(dungeon.numberOfEnemies, EnemySpawn.totalEnemiesSpawned);
    }

    [Fact]
    public void WalkingIntoAnEnemyStartsABattleInTheArena()
    {
        NewGame();
        EnterDungeon();
        // Every enemy gets the player's speed, and with the speeds equal the test expects the
        // player to act first, with both battle buttons usable.
        foreach (GameObject enemy in Enemies) Stats(enemy).Speed = Stats(Player).Speed;
        WalkIntoEnemy();
        GameObject foe = Foe;
        // The battle moves both fighters to fixed arena spots: the player at x -5, the foe at x 5,
        // both at y 11.5.
        Assert.Equal(new Vector3(-5, 11.5f, 0), Player.transform.position);
        Assert.Equal(new Vector3(5, 11.5f, 0), foe.transform.position);
        Assert.True(Shown("CombatCam") && Shown("CombatUI"));
        Assert.Equal("100 / 100", Text("PlayerHPText"));
        Assert.Equal("40 / 40", Text("EnemyHPText"));
        Assert.Equal("InCombat", Player.tag);
        Assert.True(Button("Attack").interactable && Button("Heal").interactable);

        // Enemies outside the battle must stay exactly where they were for 15 seconds.
        Vector3[] others = Enemies.Where(e => e != foe).Select(e => e.transform.position).ToArray();
        Game.Wait(15);
        Assert.Equal(others, Enemies.Where(e => e != foe).Select(e => e.transform.position));
    }

    [Fact]
    public void AnAttackThenTheEnemysTurnThenAHealCappedAtMaxHP()
    {
        NewGame();
        EnterDungeon();
        WalkIntoEnemy();
        Game.Click("Attack");
        // An attack disables Heal at once, so only one action is taken in a turn.
        Assert.False(Button("Heal").interactable);
        Game.Wait(0.6f);
        // Half a second in, the hit has landed: 25 damage less 5 defense takes 40 HP to 20, and a
        // popup shows 20.
        Assert.Equal(40 - (25 - 5), Stats(Foe).CurrentHP);
        Assert.Contains(Object.FindObjectsOfType<DamagePopup>(), popup => popup.textMesh.text == "20");

        Game.Wait(2.6f);
        // By 3.2 seconds the enemy's turn is over: its 10 damage less the player's 5 defense
        // leaves 95.
        Assert.Equal(100 - (10 - 5), Stats(Player).CurrentHP);
        Game.Click("Heal");
        // Healing from 95 stops at the 100 maximum, and Heal in turn disables Attack.
        Assert.Equal(100, Stats(Player).CurrentHP);
        Assert.False(Button("Attack").interactable);
    }

    [Fact]
    public void WinningABattleRemovesTheEnemyAndBringsThePlayerBack()
    {
        NewGame();
        EnterDungeon();
        // before is where the player stood just ahead of the battle; the player must come back
        // within 0.2 of it.
        Vector3 before = WalkIntoEnemy();
        GameObject foe = Foe;
        Win();
        TurnManager turns = Object.FindObjectOfType<TurnManager>();
        // Both buttons must be usable again after the win, ready for the next battle.
        Assert.True(turns.attackButton.interactable && turns.healButton.interactable);
        Assert.True(foe == null);
        Assert.Equal(1, GameProgress.Instance.EnemiesDefeated);
        Assert.True(Vector3.Distance(before, Player.transform.position) < 0.2f);
        Assert.Equal("Player", Player.tag);
        Assert.False(Shown("CombatCam") || Shown("CombatUI"));
        // The HUD keeps the HP lost in battle: 95 of 100.
        Assert.Equal("HP: 95/100", Text("HPText"));

        // At the start the player is clear of the enemies, which must wander again.
        Player.transform.position = Vector3.zero;
        Vector3[] others = Enemies.Select(e => e.transform.position).ToArray();
        Game.Wait(15);
        Assert.NotEqual(others, Enemies.Select(e => e.transform.position));

        // Attack comes back once its clip ends, so a second attack can land in the enemy's turn.
        WalkIntoEnemy();
        // Two hits of 20 take the 40 HP foe to 0, so the second attack ends the battle.
        Game.Click("Attack");
        Game.Wait(0.6f);
        Game.Click("Attack");
        Game.Wait(0.6f);
        // Back at the start, two seconds later the battle must be over and both buttons usable.
        Player.transform.position = Vector3.zero;
        Game.Wait(2);
        Assert.False(InCombat);
        Assert.True(turns.attackButton.interactable && turns.healButton.interactable);
    }

    [Fact]
    public void TheBossSpawnsOnceAfterTheDungeonIsClearedAndCountsWhenBeaten()
    {
        NewGame();
        EnterDungeon();
        BossSpawner boss = Object.FindObjectOfType<BossSpawner>();
        // Stepping on the boss spawner for a frame while enemies remain must not spawn the boss.
        Player.transform.position = boss.transform.position;
        Game.Frame();
        Player.transform.position = Vector3.zero;
        Game.Frame();
        Assert.False(boss.hasSpawned);

        while (Enemies.Any(e => e.CompareTag("Enemy")))
        {
            WalkIntoEnemy();
            Win();
        }
        // Clearing the dungeon spawns the boss with no further step onto the spawner; it is then
        // the only wandering enemy, and it stands inside the spawner's area.
        Assert.True(boss.hasSpawned);
        GameObject bossObject = Enemies.Single();
        Assert.Equal("Boss", bossObject.tag);
        Assert.True(Inside(boss.spawnArea.bounds, bossObject.transform.position));

        WalkIntoEnemy();
        Assert.Contains("Enemy starts first!", Log);
        Win();
        Assert.Equal(1, GameProgress.Instance.BossesDefeated);
        // The boss counts as one boss beaten, and the enemy count reads 3.
        Assert.Equal(3, GameProgress.Instance.EnemiesDefeated);
        Game.Wait(1);
        Assert.Empty(Enemies);
    }

    [Fact]
    public void PickingACharacterAfterTheFirstBossReplacesItSpawnsThePortalAndSaves()
    {
        NewGame();
        EnterDungeon();
        Assert.False(Shown("CharacterSelectionPanel"));
        // A first boss beaten, counted directly, brings the selection panel up after one frame.
        GameProgress.Instance.IncrementBossesDefeated();
        Game.Frame();
        GameObject old = Player;
        old.transform.position = new Vector3(-2, 1, 0);
        // Choosing Archer_Red destroys the old character and puts the new one at the same spot,
        // followed by the camera, with the panel closed.
        Game.Click("Archer_Red");
        Assert.True(old == null);
        Assert.Equal("Archer_Red", Player.GetComponent<CharacterIdentifier>().characterName);
        Assert.Equal(new Vector3(-2, 1, 0), Player.transform.position);
        Assert.False(Shown("CharacterSelectionPanel"));
        Assert.Same(Player.transform, Object.FindObjectOfType<CinemachineVirtualCamera>().Follow);
        // Exactly one portal appears, at (0, -6).
        Assert.Equal(new Vector3(0, -6, 0), Object.FindObjectsOfType<PortalController>().Single().transform.position);
        // The choice is saved at once, as selectedCharacter in the JSON.
        Assert.Contains("\"selectedCharacter\":\"Archer_Red\"", File.ReadAllText(SavePath));
        Game.Frame();
        Assert.Equal("HP: 80/80", Text("HPText"));

        WalkIntoEnemy();
        Game.Click("Attack");
        // After 3.2 seconds the archer's hit has landed: 30 damage less 5 defense takes 40 HP to
        // 15.
        Game.Wait(3.2f);
        Assert.Equal(40 - (30 - 5), Stats(Foe).CurrentHP);
        Win();
        // The next attack ends the battle from 15 HP, so only one enemy hit lands: 10 damage less
        // the archer's 3 defense leaves 73 of 80.
        Assert.Equal($"HP: {80 - (10 - 3)}/80", Text("HPText"));
    }

    [Fact]
    public void ThePortalTakesThePlayerToTheSecondMap()
    {
        NewGame();
        Object.FindObjectOfType<PortalSpawner>().SpawnPortal();
        // The portal is spawned directly, and the player starts three units above it and walks
        // down into it.
        Player.transform.position = new Vector3(0, -3, 0);
        Game.Move(0, -1);
        // Within two seconds the player must pass y 20; the teleport sets exactly (0, 40), the
        // confiner switches to Map2 and the portal is gone.
        Assert.True(Until(() => Player.transform.position.y > 20, 2));
        Assert.Equal(new Vector3(0, 40, 0), Player.transform.position);
        Assert.Equal("Map2", Confined.name);
        Assert.Empty(Object.FindObjectsOfType<PortalController>());
    }

    [Fact]
    public void LoadRestoresWhatSaveGameWrote()
    {
        NewGame();
        EnterDungeon();
        // Builds a state that differs from a new game in every saved part: character, position,
        // map, HP, damage, counters, and dungeon and boss flags.
        Object.FindObjectOfType<CharacterManager>().SwitchCharacter("Warrior_Red");
        Game.Frame();
        Player.transform.position = new Vector3(3, 41, 0);
        Object.FindObjectOfType<CinemachineConfiner>().m_BoundingShape2D = GameObject.Find("Map2").GetComponent<PolygonCollider2D>();
        // 20 damage from Warrior_Red's 120 leaves 100, as checked after loading.
        Stats(Player).TakeDamage(20);
        Stats(Player).Damage = 23;
        GameProgress.Instance.EnemiesDefeated = 3;
        GameProgress.Instance.BossesDefeated = 1;
        GameProgress.Instance.Progress = 2;
        Object.FindObjectOfType<BossSpawner>().hasSpawned = true;
        Game.Frame();
        Object.FindObjectOfType<SaveController>().SaveGame();

        // NewRun drops the game objects and resets the statics, but the save folder and its file
        // stay for Load.
        NewRun();
        Game.Click("Load");
        Game.Wait(0.1f);
        Assert.Equal("Warrior_Red", Player.GetComponent<CharacterIdentifier>().characterName);
        Assert.Equal(new Vector3(3, 41, 0), Player.transform.position);
        Assert.Equal("Map2", Confined.name);
        StatsManager stats = Stats(Player);
        // Loading keeps the saved HP and damage, with Warrior_Red's 120 max, 8 defense and 8
        // speed.
        Assert.Equal((100, 120, 23, 8, 8), (stats.CurrentHP, stats.MaxHP, stats.Damage, stats.Defense, stats.Speed));
        Assert.Equal((3, 1, 2), (GameProgress.Instance.EnemiesDefeated, GameProgress.Instance.BossesDefeated, GameProgress.Instance.Progress));
        Assert.Equal(3, EnemySpawn.totalEnemiesSpawned);
        Assert.True(GameObject.Find("Dungeon1").GetComponent<EnemySpawn>().HasSpawned);
        Assert.False(GameObject.Find("Dungeon2").GetComponent<EnemySpawn>().HasSpawned);
        Assert.True(Object.FindObjectOfType<BossSpawner>().hasSpawned);
        // The selection panel counts as already shown, so one boss beaten does not bring it back.
        Assert.True(Object.FindObjectOfType<CharacterSelectionUI>().hasDisplayedSelection);
        Assert.False(Shown("CharacterSelectionPanel"));
        Assert.Equal("HP: 100/120", Text("HPText"));
    }

    [Fact]
    public void GameOverStopsTimeAndRestartOrQuitRemoveTheSave()
    {
        NewGame();
        Object.FindObjectOfType<CharacterManager>().SwitchCharacter("Warrior_Red");
        Game.Frame();
        // Warrior_Red has 120 HP: 115 damage leaves 5 with no game over, and 5 more reach 0, which
        // brings the panel up with time stopped.
        Stats(Player).TakeDamage(115);
        Game.Frame();
        Assert.False(Shown("GameOverPanel"));
        Stats(Player).TakeDamage(5);
        Game.Frame();
        Assert.True(Shown("GameOverPanel"));
        Assert.Equal(0, Time.timeScale);

        File.WriteAllText(SavePath, "{}");
        // Restart deletes the save, starts time again, hides the panel and gives 100 HP.
        Game.Click("Restart");
        Game.Frame();
        Assert.False(File.Exists(SavePath));
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("GameOverPanel"));
        Assert.Equal(100, Stats(Player).CurrentHP);

        // Dying again brings the panel back, and its Quit deletes the save and sets Game.quit.
        Stats(Player).TakeDamage(100);
        Game.Frame();
        File.WriteAllText(SavePath, "{}");
        Game.Click("Quit");
        Assert.False(File.Exists(SavePath));
        Assert.True(Game.quit);
    }

    [Fact]
    public void ADamagePopupRisesFadesAndIsDestroyed()
    {
        NewGame();
        GameObject popup = Object.Instantiate(Player.GetComponent<PlayerActionsController>().damagePopupPrefab, Vector3.zero, Quaternion.identity);
        popup.GetComponent<DamagePopup>().Setup(7);
        TextMeshProUGUI text = popup.GetComponent<TextMeshProUGUI>();
        // At 0.5 s the text shows the number, has risen above y 1 and is still fully opaque.
        Game.Wait(0.5f);
        Assert.Equal("7", text.text);
        Assert.True(popup.transform.position.y > 1);
        Assert.Equal(1, text.color.a);
        // At 1.1 s it is fading, and by 1.6 s it has been destroyed.
        Game.Wait(0.6f);
        Assert.InRange(text.color.a, 0.01f, 0.99f);
        Game.Wait(0.5f);
        Assert.True(popup == null);
    }
}
