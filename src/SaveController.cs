/*
 * Saves and restores a snapshot of the game as JSON in saveData.json under the persistent data
 * path. SaveGame gathers the current character's position, stats and name, the camera confiner's
 * bounding shape name, the global progress counters, spawner flags and the selection-panel flag
 * into one SaveData object. LoadGame reads that object back and pushes each value into the
 * matching scene objects. Loading runs in Start only when the main menu has set the LoadFromSave
 * preference.
 */
using System.Collections.Generic;
using System.IO;
using Cinemachine;
using UnityEngine;

[System.Serializable]
public class SaveData
{
    public Vector3 playerPosition;
    public string mapBoundry;

    public int progress;
    public int currentHealth;
    public int maxHealth;
    public int damage;
    public int defense;
    public int speed;
    public string selectedCharacter;
    /// <summary>
    /// dungeonNames and dungeonHasSpawned are parallel lists: index i of each describes the same
    /// EnemySpawn, which is matched by its GameObject name on load.
    /// </summary>
    public List<string> dungeonNames = new List<string>();
    public List<bool> dungeonHasSpawned = new List<bool>();
    public int totalEnemiesSpawned;

    public bool bossSpawned;

    public int enemiesDefeated;    
    public int bossesDefeated;    

    public bool hasDisplayedSelection;
}

public class SaveController : MonoBehaviour
{
    private string saveLocation;

    private void Start()
    {
        // saveLocation is assigned only here, so SaveGame and LoadGame depend on Start having run
        // first.
        saveLocation = Path.Combine(Application.persistentDataPath, "saveData.json");
        
        if (PlayerPrefs.GetInt("LoadFromSave", 0) == 1)
        {
            LoadGame();
            // The preference is cleared after loading so that a later reload of the scene, such as
            // a restart, starts without loading again.
            PlayerPrefs.SetInt("LoadFromSave", 0); 
        }
    }

    public void SaveGame()
    {
        CharacterManager characterManager = FindObjectOfType<CharacterManager>();
        // With no current character, the method returns before writing, so any existing file stays
        // unchanged.
        if (characterManager.currentCharacter == null)
        {
            Debug.LogError("No current character found to save.");
            return;
        }

        GameObject currentCharacter = characterManager.currentCharacter;
        StatsManager stats = currentCharacter.GetComponent<StatsManager>();

        SaveData saveData = new SaveData
        {
            playerPosition = currentCharacter.transform.position,
            mapBoundry = FindObjectOfType<CinemachineConfiner>().m_BoundingShape2D.gameObject.name,

            progress = GameProgress.Instance.Progress,

            currentHealth = stats.CurrentHP,
            maxHealth = stats.MaxHP,
            selectedCharacter = currentCharacter.GetComponent<CharacterIdentifier>().characterName,
            damage = stats.Damage,
            defense = stats.Defense,
            speed = stats.Speed,

            totalEnemiesSpawned = EnemySpawn.totalEnemiesSpawned,


            bossSpawned = FindObjectOfType<BossSpawner>()?.hasSpawned ?? false,

            enemiesDefeated = GameProgress.Instance.EnemiesDefeated,
            bossesDefeated = GameProgress.Instance.BossesDefeated,

            hasDisplayedSelection = FindObjectOfType<CharacterSelectionUI>().hasDisplayedSelection
        };

        // Each spawner's name and flag are appended in the same iteration, which keeps the two
        // lists the same length and aligned.
        EnemySpawn[] dungeons = FindObjectsOfType<EnemySpawn>();
        foreach (EnemySpawn dungeon in dungeons)
        {
            saveData.dungeonNames.Add(dungeon.gameObject.name);
            saveData.dungeonHasSpawned.Add(dungeon.HasSpawned);
        }

        // JsonUtility serializes the public fields of SaveData, including the Vector3 and both
        // lists, and WriteAllText replaces any previous file.
        string json = JsonUtility.ToJson(saveData);
        File.WriteAllText(saveLocation, json);

        Debug.Log("Game has been saved.");
    }

    public void LoadGame()
    {
        if (File.Exists(saveLocation))
        {
            string json = File.ReadAllText(saveLocation);
            SaveData saveData = JsonUtility.FromJson<SaveData>(json);

            CharacterManager characterManager = FindObjectOfType<CharacterManager>();
            // The switch must come first, because the position and stats below are applied to
            // whichever object is current after it.
            characterManager.SwitchCharacter(saveData.selectedCharacter);

            GameObject currentCharacter = characterManager.currentCharacter;
            currentCharacter.transform.position = saveData.playerPosition;

            // The confiner is restored by finding a scene object with the saved name and taking
            // its PolygonCollider2D.
            GameObject boundryMap = GameObject.Find(saveData.mapBoundry);
            FindObjectOfType<CinemachineConfiner>().m_BoundingShape2D = boundryMap.GetComponent<PolygonCollider2D>();

            GameProgress.Instance.Progress = saveData.progress;
            GameProgress.Instance.EnemiesDefeated = saveData.enemiesDefeated;
            GameProgress.Instance.BossesDefeated = saveData.bossesDefeated;

            StatsManager stats = currentCharacter.GetComponent<StatsManager>();
            stats.MaxHP = saveData.maxHealth;
            stats.Damage = saveData.damage;
            stats.Defense = saveData.defense;
            stats.Speed = saveData.speed;
            // CurrentHP is written after MaxHP, so any check in StatsManager of current HP against
            // the maximum sees the saved maximum.
            stats.CurrentHP = saveData.currentHealth;
           
            EnemySpawn.totalEnemiesSpawned = saveData.totalEnemiesSpawned;

            BossSpawner bossSpawner = FindObjectOfType<BossSpawner>();
            if (bossSpawner != null)
            {
                bossSpawner.hasSpawned = saveData.bossSpawned;
            }


            // For each saved entry, the scene is searched for the first EnemySpawn with a matching
            // name. Spawners sharing a name get only the first match, and saved names with no
            // match are skipped. For example, 3 saved entries against 3 spawners take up to 9 name
            // comparisons.
            for (int i = 0; i < saveData.dungeonNames.Count; i++)
            {
                string dungeonName = saveData.dungeonNames[i];
                bool hasSpawned = saveData.dungeonHasSpawned[i];

                EnemySpawn[] dungeons = FindObjectsOfType<EnemySpawn>();
                foreach (EnemySpawn dungeon in dungeons)
                {
                    if (dungeon.gameObject.name == dungeonName)
                    {
                        dungeon.HasSpawned = hasSpawned;
                        break;
                    }
                }
            }

            FindObjectOfType<CharacterSelectionUI>().hasDisplayedSelection = saveData.hasDisplayedSelection;

            Debug.Log("Game data has been loaded.");
        }
        else
        {
            Debug.LogWarning("Save file not found.");
        }
    }
}
