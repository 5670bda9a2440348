/*
 * Keeps exactly one tab selected, and tab 0 is selected at start. ActivateTab colours the chosen
 * tab white and shows its page, and it greys out and hides every other tab. Tabs and pages are
 * paired by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabController : MonoBehaviour
{
    public Image[] tabImages;
    public GameObject[] pages;

    void Start()
    {
        ActivateTab(0);
    }

    public void ActivateTab(int tabNo)
    {
        // The loop runs over tabImages, so pages needs at least as many entries. A tabNo outside
        // the range leaves every tab grey and every page hidden.
        for(int i = 0; i < tabImages.Length; i++)
        {
            if(i == tabNo)
            {
                tabImages[i].color = Color.white;
                pages[i].SetActive(true);
            }
            else 
            {
                tabImages[i].color = Color.gray;
                pages[i].SetActive(false);
            }
        }
    }
}
