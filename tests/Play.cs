using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program at its main menu, as the start does, with a save folder of its own.</summary>
public abstract class Play : IDisposable
{
    readonly string saveFolder = Directory.CreateTempSubdirectory().FullName;
    readonly StringWriter log = new StringWriter();

    protected Play()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
        Console.SetOut(log);
        NewRun();
    }

    public void Dispose() => Directory.Delete(saveFolder, true);

    /// <summary>A new run of the program: nothing is kept from the last one.</summary>
    protected static void NewRun()
    {
        if (GameProgress.Instance != null) Object.Destroy(GameProgress.Instance.gameObject);
        EnemySpawn.totalEnemiesSpawned = 0;
        Time.timeScale = 1;
        Game.Begin();
    }

    protected string Log => log.ToString();
    protected string SavePath => Path.Combine(saveFolder, "saveData.json");
    protected static GameObject Player => Object.FindObjectOfType<CharacterManager>().currentCharacter;
    protected static StatsManager Stats(GameObject fighter) => fighter.GetComponent<StatsManager>();
    protected static GameObject[] Enemies => Object.FindObjectsOfType<EnemyRandomWalk>().Select(e => e.gameObject).ToArray();
    protected static GameObject Foe => Enemies.Single(e => e.CompareTag("InCombat"));
    protected static bool InCombat => Object.FindObjectOfType<CombatManager>().IsInCombat();
    protected static bool Shown(string name) => GameObject.Find(name) != null;
    protected static Button Button(string name) => Object.FindObjectsOfType<Button>().Single(b => b.name == name);
    protected static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

    /// <summary>Play, past the battle buttons' delayed start, with the tutorial closed.</summary>
    protected static void NewGame()
    {
        Game.Click("Play");
        Game.Wait(1.1f);
        Game.Click("Close");
    }

    protected static bool Until(Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += Game.Step) Game.Frame();
        return done();
    }

    /// <summary>Steps onto the first dungeon's west edge for a frame, then back to the start, clear of its enemies.</summary>
    protected static void EnterDungeon()
    {
        Player.transform.position = new Vector3(4, 0, 0);
        Game.Frame();
        Player.transform.position = Vector3.zero;
        Game.Frame();
    }

    /// <summary>Walks at the nearest enemy until a battle starts; returns where the player stood just before.</summary>
    protected static Vector3 WalkIntoEnemy()
    {
        Vector3 before = Player.transform.position;
        for (int i = 0; i < 500 && !InCombat; i++)
        {
            before = Player.transform.position;
            Vector3 to = Enemies.Select(e => e.transform.position - before).OrderBy(d => d.magnitude).First().normalized;
            Game.Move(to.x, to.y);
        }
        Game.Move(0, 0);
        Assert.True(InCombat);
        return before;
    }

    /// <summary>Attacks whenever it is the player's turn until the battle is over.</summary>
    protected static void Win()
    {
        for (int i = 0; i < 20 && InCombat; i++)
            if (Until(() => !InCombat || Button("Attack").interactable, 5) && InCombat)
            {
                Game.Click("Attack");
                Game.Wait(1.1f);
            }
        Assert.False(InCombat);
        Game.Frame();
    }
}
