/*
 * Gives UI buttons two handlers that replace the current scene with the game or menu scene, chosen
 * by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeathScreen : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private int menuSceneNum;
    [SerializeField] private int gameSceneNum;
    
    public void LoadGameScene()
    {
        SceneManager.LoadScene(gameSceneNum);
    }

    public void LoadMenuScene()
    {
        SceneManager.LoadScene(menuSceneNum);
    }
}
