/*
 * Shows the player's HP as text outside combat and hides it while CombatManager reports combat.
 * Start looks up a StatsManager anywhere in the scene. If none is found, Update falls back each
 * frame to the stats on CharacterManager's current character.
 */
using TMPro;
using UnityEngine;


    public class PlayerHpDisplay : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI hpText;

        private StatsManager statsManager;

        private CombatManager combatManager;

        private void Start()
        {
            statsManager = FindObjectOfType<StatsManager>();
            if (statsManager == null)
            {
                Debug.LogError("StatsManager không được tìm thấy trong scene.");
            }

            combatManager = FindObjectOfType<CombatManager>();
            if (combatManager == null)
            {
                Debug.LogError("CombatManager không được tìm thấy trong scene.");
            }
        }

    private void Update()
        {
            if (statsManager == null)
            {
                statsManager = FindObjectOfType<CharacterManager>().currentCharacter.GetComponent<StatsManager>();
            }

            // Without a CombatManager, the text always stays visible.
            if (combatManager != null && combatManager.IsInCombat())
            {
                hpText.gameObject.SetActive(false);
            }
            else 
            {
                hpText.gameObject.SetActive(true);
            }

            // Visibility is decided just above, so the text is refreshed in the same frame it
            // reappears after combat.
            if (statsManager != null && hpText.gameObject.activeSelf)
            {
                hpText.text = $"HP: {statsManager.CurrentHP}/{statsManager.MaxHP}";
            }
        }

    }
