/*
 * Watches the current character's HP and, the first time it reaches zero or below, shows the
 * game-over panel and freezes time. Both buttons restore the time scale and delete the save file
 * under the persistent data path. Then one quits the application and the other reloads the active
 * scene, so neither can continue from the old save.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public class GameOverController : MonoBehaviour
{
    public GameObject gameOverPanel;
    public Button quitButton;
    public Button resetButton;

    private StatsManager playerStats;
    private bool isGameOver = false;

    void Start()
    {
        gameOverPanel.SetActive(false);

        quitButton.onClick.AddListener(QuitGame);
        resetButton.onClick.AddListener(RestartGame);

        playerStats = FindObjectOfType<CharacterManager>().currentCharacter.GetComponent<StatsManager>();
    }

    void Update()
    {
        // The stats are fetched again while the reference is null or its object has been
        // destroyed, for example after the character object is replaced.
        if (playerStats == null)
        {
            playerStats = FindObjectOfType<CharacterManager>().currentCharacter.GetComponent<StatsManager>();
        }

        // isGameOver keeps this from firing again on later frames while the panel is open.
        if (!isGameOver && playerStats != null && playerStats.CurrentHP <= 0)
        {
            TriggerGameOver();
        }
    }

    private void TriggerGameOver()
    {
        isGameOver = true;
        gameOverPanel.SetActive(true);
        Time.timeScale = 0f;
        Debug.Log("Game Over triggered.");
    }

    private void QuitGame()
    {
        Debug.Log("Quit Game");
        // The time scale is reset first because it was set to zero at game over, and Unity keeps
        // it across scene loads.
        Time.timeScale = 1f;

        string saveLocation = Path.Combine(Application.persistentDataPath, "saveData.json");

        if (File.Exists(saveLocation))
        {
            File.Delete(saveLocation);
            Debug.Log("Save file deleted.");
        }

        Application.Quit();
    }

    private void RestartGame()
    {
        Debug.Log("Restart Game");
        Time.timeScale = 1f;

        string saveLocation = Path.Combine(Application.persistentDataPath, "saveData.json");

        if (File.Exists(saveLocation))
        {
            File.Delete(saveLocation);
            Debug.Log("Save file deleted.");
        }

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
