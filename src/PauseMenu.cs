/*
 * Escape toggles between paused and running. Pausing shows the canvas and sets Time.timeScale to
 * 0; resuming hides it and restores 1.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    [SerializeField]
    GameObject canvasItem;

    private bool isPaused;

    public void PauseGame()
    {
        this.isPaused = true;
        canvasItem.SetActive(true);
        // A zero time scale freezes physics and scaled-time waits such as WaitForSeconds across
        // the scene.
        Time.timeScale = 0f;
    }

    public void StartGame()
    {
        this.isPaused = false;
        canvasItem.SetActive(false);
        Time.timeScale = 1f;
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(this.isPaused == false)
            {
                PauseGame();
            }
            else
            {
                StartGame();
            }
        }
    }
}
