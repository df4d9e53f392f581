/*
 * Loads the "Tap Thor" scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CreditsManager : MonoBehaviour
{
    public void LoadGame()
    {
        SceneManager.LoadScene("Tap Thor");
    }
}
