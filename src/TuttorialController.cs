/*
 * Opens the tutorial panel each time this object starts and hides it when the close button is
 * clicked. Because Start always calls ShowTutorial, the panel appears on every load of the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class TuttorialController : MonoBehaviour
{
    public GameObject tutorialPanel; 
    public Button closeButton;      

    private const string TutorialShownKey = "TutorialShown"; 

    private void Start()
    {
        
        ShowTutorial();

        
        closeButton.onClick.AddListener(CloseTutorial);
    }

    private void ShowTutorial()
    {
        tutorialPanel.SetActive(true); 
    }

    private void CloseTutorial()
    {
        tutorialPanel.SetActive(false); 
    }
}
