/*
 * Menu buttons load the game scene or quit. Start restores timeScale to 1, which a paused game may
 * have left at 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private int gameSceneNum;

    private void Start()
    {
        Time.timeScale = 1f;
    }

    public void LoadGame()
    {
        SceneManager.LoadScene(gameSceneNum);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
