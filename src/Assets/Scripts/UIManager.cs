using UnityEngine;

public class UIManager : MonoBehaviour
{
    [SerializeField] GameObject pauseMenu;
    [SerializeField] GameObject debugOverlay;

    //Shows the pause menu and stops time, or hides it and lets time run again.
    public void Pause()
    {
        pauseMenu.SetActive(!pauseMenu.activeSelf);
        Time.timeScale = pauseMenu.activeSelf ? 0f : 1f;
    }

    //Shows or hides the debug overlay.
    public void Debug()
    {
        debugOverlay.SetActive(!debugOverlay.activeSelf);
    }
}
