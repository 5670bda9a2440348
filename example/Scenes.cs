/*
 * The two scenes and the prefabs, built in code and wired as a scene's inspector would wire them.
 * Nothing is drawn. Map1 spans x -20..20, y -10..10 with the player's start at its centre, the first
 * dungeon east (x 4..12, y -4..4), the boss area west (x -13..-7, y -3..3) and the portal's spot south
 * (0, -6). Map2 spans y 30..50 with a harder dungeon east (x 4..12, y 36..44). Battles are fought in
 * the arena above Map1 (y 11.5), clear of every area.
 */
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    public static void BuildMainMenu()
    {
        MainMenu menu = Make("MainMenu").AddComponent<MainMenu>();
        GameObject panel = Panel("MainMenuPanel");
        NewButton("Play", panel, menu.Play);
        NewButton("Load", panel, menu.Load);
        NewButton("Quit", panel, menu.Quit);
    }

    public static void BuildGameScene()
    {
        // Prefabs, kept inactive so that the scripts never find them.
        GameObject popup = Prefab("DamagePopup", "Untagged");
        TextMeshProUGUI popupText = popup.AddComponent<TextMeshProUGUI>();
        popup.AddComponent<DamagePopup>().textMesh = popupText;
        GameObject portal = Prefab("Portal", "Untagged");
        Area<BoxCollider2D>(portal, 1, 1).isTrigger = true;
        portal.AddComponent<PortalController>();
        GameObject enemy = Enemy("Enemy", "Enemy", popup, 40, 10, 5, 5);
        GameObject strongEnemy = Enemy("StrongEnemy", "Enemy", popup, 150, 45, 5, 20);
        GameObject boss = Enemy("Boss", "Boss", popup, 80, 15, 5, 12);
        boss.AddComponent<BossController>();

        Make("GameProgress").AddComponent<GameProgress>();
        PolygonCollider2D map1 = Area<PolygonCollider2D>(Make("Map1"), 40, 20);
        PolygonCollider2D map2 = Area<PolygonCollider2D>(Make("Map2", 0, 40), 40, 20);
        Make("TeleportManager").AddComponent<TeleportManager>().teleportArea = map2;
        Make("Main Camera").AddComponent<CameraController>();
        GameObject virtualCamera = Make("VirtualCamera");
        virtualCamera.AddComponent<CinemachineVirtualCamera>();
        virtualCamera.AddComponent<CinemachineConfiner>().m_BoundingShape2D = map1;

        CharacterManager characters = Make("CharacterManager").AddComponent<CharacterManager>();
        characters.defaultCharacterData = Character("Warrior_Blue", popup, 100, 25, 5, 10);
        characters.availableCharacters = new[]
        {
            characters.defaultCharacterData, Character("Archer_Red", popup, 80, 30, 3, 14), Character("Warrior_Red", popup, 120, 22, 8, 8)
        };

        Make("CombatManager").AddComponent<CombatManager>();
        GameObject combatUI = Panel("CombatUI");
        TurnManager turns = Make("TurnManager").AddComponent<TurnManager>();
        turns.attackButton = NewButton("Attack", combatUI);
        turns.healButton = NewButton("Heal", combatUI);
        HPDisplay hpDisplay = Make("HPDisplay").AddComponent<HPDisplay>();
        hpDisplay.playerHPText = Text("PlayerHPText", combatUI);
        hpDisplay.enemyHPText = Text("EnemyHPText", combatUI);
        CombatMapTransition transition = Make("CombatMapTransition").AddComponent<CombatMapTransition>();
        transition.combatCam = Make("CombatCam", 0, 11.5f);
        transition.combatUI = combatUI;

        Make("SaveController").AddComponent<SaveController>();
        GameOverController gameOver = Make("GameOverController").AddComponent<GameOverController>();
        gameOver.gameOverPanel = Panel("GameOverPanel");
        Text("GameOverText", gameOver.gameOverPanel, "Game Over");
        gameOver.resetButton = NewButton("Restart", gameOver.gameOverPanel);
        gameOver.quitButton = NewButton("Quit", gameOver.gameOverPanel);
        CharacterSelectionUI selection = Make("CharacterSelectionUI").AddComponent<CharacterSelectionUI>();
        selection.characterSelectionPanel = Panel("CharacterSelectionPanel");
        selection.archerRedButton = NewButton("Archer_Red", selection.characterSelectionPanel);
        selection.warriorRedButton = NewButton("Warrior_Red", selection.characterSelectionPanel);
        PortalSpawner portals = Make("PortalSpawner", 0, -6).AddComponent<PortalSpawner>();
        portals.portalPrefab = portal;
        portals.spawnArea = Area<BoxCollider2D>(portals.gameObject, 2, 2);

        GameObject hud = Make("HUD");
        typeof(PlayerHpDisplay).GetField("hpText", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(hud.AddComponent<PlayerHpDisplay>(), Text("HPText", hud));
        TuttorialController tutorial = Make("TutorialController").AddComponent<TuttorialController>();
        tutorial.tutorialPanel = Panel("TutorialPanel");
        Text("TutorialText", tutorial.tutorialPanel, "Walk with move X Y, wait SECONDS to let time pass, click a button by its name, key Escape for the menu, look to see.");
        tutorial.closeButton = NewButton("Close", tutorial.tutorialPanel);
        MenuController menu = Make("MenuController").AddComponent<MenuController>();
        menu.menuCanvas = Panel("PauseMenu");
        TabController tabs = menu.menuCanvas.AddComponent<TabController>();
        tabs.tabImages = new Image[3];
        tabs.pages = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            int tab = i;
            GameObject tabObject = Make("Tab" + (i + 1), 0, 0, menu.menuCanvas);
            tabs.tabImages[i] = tabObject.AddComponent<Image>();
            tabObject.AddComponent<Button>().onClick.AddListener(() => tabs.ActivateTab(tab));
            tabs.pages[i] = Panel("Page" + (i + 1), menu.menuCanvas);
        }
        NewButton("Exit", menu.menuCanvas, menu.menuCanvas.AddComponent<QuitController>().Quit);

        Dungeon("Dungeon1", 8, 0, enemy, 3);
        Dungeon("Dungeon2", 8, 40, strongEnemy, 2);
        BossSpawner bossArea = Make("BossArea", -10, 0).AddComponent<BossSpawner>();
        bossArea.bossPrefab = boss;
        bossArea.spawnArea = Area<BoxCollider2D>(bossArea.gameObject, 6, 6);
    }

    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        go.transform.parent = parent?.transform;
        return go;
    }

    static GameObject Prefab(string name, string tag)
    {
        GameObject prefab = Make(name);
        prefab.SetActive(false);
        prefab.tag = tag;
        return prefab;
    }

    static T Area<T>(GameObject go, float width, float height) where T : Collider2D, new()
    {
        T area = go.AddComponent<T>();
        area.size = new Vector2(width, height);
        return area;
    }

    static GameObject Panel(string name, GameObject parent = null)
    {
        GameObject panel = Make(name, 0, 0, parent);
        panel.AddComponent<Image>();
        return panel;
    }

    static Button NewButton(string name, GameObject parent, UnityAction onClick = null)
    {
        Button button = Make(name, 0, 0, parent).AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
    {
        TextMeshProUGUI label = Make(name, 0, 0, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static GameObject Fighter(string name, string tag, int maxHP, int damage, int defense, int speed)
    {
        GameObject prefab = Prefab(name, tag);
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<BoxCollider2D>();
        prefab.AddComponent<Animator>().clipLength = 0.5f;
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<StatsManager>().InitializeStats(maxHP, damage, defense, speed);
        return prefab;
    }

    static CharacterData Character(string name, GameObject popup, int maxHP, int damage, int defense, int speed)
    {
        GameObject prefab = Fighter(name, "Player", maxHP, damage, defense, speed);
        prefab.AddComponent<PlayerMovement>();
        prefab.AddComponent<PlayerActionsController>().damagePopupPrefab = popup;
        prefab.AddComponent<CharacterIdentifier>().characterName = name;
        CharacterData data = ScriptableObject.CreateInstance<CharacterData>();
        data.characterName = name;
        data.characterPrefab = prefab;
        return data;
    }

    static GameObject Enemy(string name, string tag, GameObject popup, int maxHP, int damage, int defense, int speed)
    {
        GameObject prefab = Fighter(name, tag, maxHP, damage, defense, speed);
        prefab.GetComponent<BoxCollider2D>().isTrigger = true;
        prefab.AddComponent<EnemyRandomWalk>();
        prefab.AddComponent<CombatTrigger>();
        prefab.AddComponent<EnemyController>().damagePopupPrefab = popup;
        return prefab;
    }

    static void Dungeon(string name, float x, float y, GameObject enemy, int count)
    {
        EnemySpawn dungeon = Make(name, x, y).AddComponent<EnemySpawn>();
        dungeon.spawnArea = Area<BoxCollider2D>(dungeon.gameObject, 8, 8);
        dungeon.spawnArea.isTrigger = true;
        dungeon.enemiesToSpawn = new[] { enemy };
        dungeon.numberOfEnemies = count;
    }
}
