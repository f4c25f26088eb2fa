/*
 * Toggles pause on a key press or a UI call to Pause. Every frame it forces the panel's visibility
 * and timeScale (0 when paused, 1 when running) to match _onPause.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseManager : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private int menuSceneNum;
    [SerializeField] private GameObject pausePanel;

    [Header("Keybinds")]
    [SerializeField] private KeyCode pauseKey = KeyCode.Escape;

    private bool _onPause;

    private void Update()
    {
        if (Input.GetKeyDown(pauseKey))
        {
            Pause();
        }

        pausePanel.SetActive(_onPause);

        // Because this is re-applied each frame, any other write to timeScale is overridden while
        // this component runs.
        Time.timeScale = _onPause ? 0f : 1f;
    }

    public void Pause()
    {
        _onPause = !_onPause;
    }

    public void ReturnToMenu()
    {
        SceneManager.LoadScene(menuSceneNum);
    }
}
