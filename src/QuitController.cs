/*
 * Closes the running player; Application.Quit is ignored inside the Unity Editor.
 */
using UnityEngine;

public class QuitController : MonoBehaviour
{
    public void Quit()
    {
        Application.Quit();
    }
}
