/*
 * Shows a character-choice panel the first time the defeated-boss count reaches one. A button
 * press then switches the active character, hides the panel, spawns a portal and saves the game.
 * The save loader restores hasDisplayedSelection, so a reloaded game does not open the panel
 * again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectionUI : MonoBehaviour
{
    public GameObject characterSelectionPanel;
    public Button archerRedButton;
    public Button warriorRedButton;

    private CharacterManager characterManager;
    public bool hasDisplayedSelection = false;

    void Start()
    {
        characterManager = FindObjectOfType<CharacterManager>();
        
        archerRedButton.onClick.AddListener(() => SelectCharacter("Archer_Red"));
        warriorRedButton.onClick.AddListener(() => SelectCharacter("Warrior_Red"));
        
        characterSelectionPanel.SetActive(false);
    }

    void Update()
    {
        // This check runs every frame, and the flag makes the panel open only once even though the
        // boss count stays at one or more afterwards.
        if (GameProgress.Instance.BossesDefeated >= 1 && !hasDisplayedSelection)
        {
            characterSelectionPanel.SetActive(true);
            hasDisplayedSelection = true;
        }
    }

    private void SelectCharacter(string characterName)
    {
        characterManager.SwitchCharacter(characterName);
        characterSelectionPanel.SetActive(false);

        // The save comes after the switch, so the saved character name and stats are those of the
        // newly chosen character.
        FindObjectOfType<PortalSpawner>().SpawnPortal();
        
        FindObjectOfType<SaveController>().SaveGame();
    }
}
