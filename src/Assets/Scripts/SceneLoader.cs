/*
 * Loads scenes by name after an optional transition. Each public load method starts a coroutine
 * that fires the animator's StartTransition trigger when one is assigned, waits transitionTime,
 * then calls SceneManager.LoadScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    [SerializeField] Animator transitionAnimation;
    [SerializeField] float transitionTime = 1;

    bool hasTransition;
    // Start is called before the first frame update
    void Start()
    {
        // An unassigned Animator tests false, so hasTransition records whether the trigger can be
        // fired.
        if (transitionAnimation)
        {
            hasTransition = true;
        }
        else
        {
            hasTransition = false;
        }
    }

    public void TerminateDemo()
    {
        StartCoroutine(LoadLevel("Carrier"));
    }
    public void LoadGame()
    {
        StartCoroutine(LoadLevel("Game"));
    }

    public void LoadWimpyMode()
    {
        StartCoroutine(LoadLevel("Game (Easy)"));
    }

    public void LoadSelect()
    {
        StartCoroutine(LoadLevel("Game Select"));
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    IEnumerator LoadLevel(string levelName)
    {
        if (hasTransition)
        {
            transitionAnimation.SetTrigger("StartTransition");
        }
        // The wait runs even without an animator, so every load is delayed by transitionTime.
        yield return new WaitForSeconds(transitionTime);
        SceneManager.LoadScene(levelName);
    }
}
