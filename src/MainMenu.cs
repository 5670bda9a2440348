/*
 * Handles the main-menu buttons. Play deletes any existing save and loads the game scene fresh,
 * and Load sets the LoadFromSave preference that SaveController reads in Start, then loads the
 * same scene. Quit exits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class MainMenu : MonoBehaviour
{
    private static string SavePath => Path.Combine(Application.persistentDataPath, "saveData.json");

    public void Play()
    {
        if (File.Exists(SavePath))
        {
            File.Delete(SavePath);
            Debug.Log("Đã xóa file save cũ. Bắt đầu game mới.");
        }

        SceneManager.LoadScene("GameScene");
    }

    public void Load()
    {
        // When no save exists, the scene is not loaded and only a warning is logged.
        if (File.Exists(SavePath))
        {
            PlayerPrefs.SetInt("LoadFromSave", 1); 
            SceneManager.LoadScene("GameScene");
        }
        else
        {
            Debug.LogWarning("Không tìm thấy file save để load.");
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
}
