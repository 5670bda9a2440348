/*
 * Keeps one active player character. Awake looks up the scene's controllers and, if default data
 * is set, spawns its prefab at the origin; SwitchCharacter replaces the current character with
 * another prefab from availableCharacters at the same position. After each spawn the new object is
 * registered, the camera controller (if found) follows it, and its PlayerActionsController (when
 * present) is enabled and handed to the TurnManager. Destroyed characters stay in the list until
 * the per-frame sweep removes them.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    /// <summary>
    /// Tracked character objects; AddCharacter rejects null and objects already listed, so each
    /// object appears once.
    /// </summary>
    private List<GameObject> characters;
    public CharacterData defaultCharacterData;
    public CharacterData[] availableCharacters;

    public GameObject currentCharacter;
    private CameraController cameraController;
    private PlayerActionsController playerActionsController;
    private CombatManager combatManager;
    private TurnManager turnManager;

    void Awake()
    {
        characters = new List<GameObject>();
        cameraController = FindObjectOfType<CameraController>();
        playerActionsController = FindObjectOfType<PlayerActionsController>();
        combatManager = FindObjectOfType<CombatManager>();
        turnManager = FindObjectOfType<TurnManager>();
        SpawnDefaultCharacter();
    }

    void SpawnDefaultCharacter()
    {
        if (defaultCharacterData != null)
        {
            currentCharacter = Instantiate(defaultCharacterData.characterPrefab, Vector3.zero, Quaternion.identity);
            AddCharacter(currentCharacter);
            UpdateCameraTarget();
            UpdatePlayerActionsController();
        }
    }

    public void AddCharacter(GameObject character)
    {
        if (character != null && !characters.Contains(character))
        {
            characters.Add(character);
            Debug.Log("Character " + character.name + " added to CharacterManager.");
        }
    }

    public void RemoveCharacter(GameObject character)
    {
        if (character != null && characters.Contains(character))
        {
            characters.Remove(character);
            Debug.Log("Character " + character.name + " removed from CharacterManager.");
        }
    }

    public GameObject GetCharacterByName(string characterName)
    {
        // Compares GameObject.name, not CharacterData.characterName; objects made by Instantiate
        // are named after the prefab with "(Clone)" appended. Returns null when nothing matches.
        return characters.Find(character => character.name == characterName);
    }

    public void SwitchCharacter(string characterName)
    {
        // Array.Find returns the first asset whose characterName matches, or null. Null leads to
        // the error branch and leaves the current character untouched.
        CharacterData newCharacterData = System.Array.Find(availableCharacters, character => character.characterName == characterName);
        if (newCharacterData != null)
        {
            Vector3 spawnPosition = Vector3.zero;

            if (currentCharacter != null)
            {
                // The position is read before Destroy so the replacement appears where the old
                // character stood; Destroy takes effect at the end of the frame.
                spawnPosition = currentCharacter.transform.position;
                Destroy(currentCharacter);
            }

            currentCharacter = Instantiate(newCharacterData.characterPrefab, spawnPosition, Quaternion.identity);
            AddCharacter(currentCharacter);
            UpdateCameraTarget();
            UpdatePlayerActionsController();

            Debug.Log("Switched to character " + characterName);
        }
        else
        {
            Debug.LogError("Character " + characterName + " not found in available characters.");
        }
    }

    private void UpdateCameraTarget()
    {
        if (cameraController != null && currentCharacter != null)
        {
            cameraController.UpdateFollowTarget(currentCharacter.transform);
        }
    }

    private void UpdatePlayerActionsController()
    {
        if (currentCharacter != null)
        {
            // Replaces the reference found in Awake with the component on the new character, so
            // the TurnManager drives the object now in play.
            playerActionsController = currentCharacter.GetComponent<PlayerActionsController>();
            if (playerActionsController != null)
            {
                playerActionsController.enabled = true;
                if (turnManager != null)
                {
                    turnManager.UpdatePlayerActionsController(playerActionsController);
                }
            }
            else
            {
                Debug.LogError("PlayerActionsController is not found on the current character!");
            }
        }
    }

    void UpdateCharacterStates()
    {
        // Unity makes destroyed objects compare equal to null, so this removes characters
        // destroyed by SwitchCharacter or by other code. Walking backwards keeps RemoveAt from
        // skipping the next entry.
        for (int i = characters.Count - 1; i >= 0; i--)
        {
            if (characters[i] == null)
            {
                characters.RemoveAt(i);
            }
        }
    }

    void Start()
    {
        foreach (var character in availableCharacters)
        {
            Debug.Log("Available character: " + character.characterName);
        }
    }

    void Update()
    {
        UpdateCharacterStates();
    }
}
