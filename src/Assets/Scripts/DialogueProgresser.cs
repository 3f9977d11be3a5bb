/*
 * Plays a set of sentences chosen by game progress when an object on layer 8 enters the trigger.
 * The set index is GameStatus.progress minus initialProgress, clamped into the states array. After
 * timeBeforeStart, Type shows each sentence letter by letter and holds it for waitTime. It then
 * hides the canvas and clears triggered, so the next entry replays the set chosen at that time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class DialogueProgresser : MonoBehaviour
{
    GameStatus gameStatus;
    [SerializeField] ProgressStates[] states = new ProgressStates[1];
    [SerializeField] float typeSpeed = .02f;
    [SerializeField] float waitTime = 2f;
    [SerializeField] float timeBeforeStart = 1f;

    [Space]
    public TextMeshProUGUI DisplayText;
    int stateIndex;
    int sentenceIndex;
    [SerializeField] int initialProgress;
    public GameObject TextCanvas;
    bool waiting;
    bool triggered;

    /// <summary>
    /// Serializable so the Inspector can edit the nested sentence arrays.
    /// </summary>
    [System.Serializable]
    public class ProgressStates
    {
        [SerializeField] public string[] sentences = new string[1];
    }
    // Start is called before the first frame update
    void Start()
    {
        gameStatus = FindObjectOfType<GameStatus>();
        TextCanvas.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The triggered flag blocks re-entry until the whole set has finished.
        if (collision.gameObject.layer == 8 && !triggered)
        {
            StartDialogue();
            triggered = true;
        }
    }

    public void StartDialogue()
    {
        Debug.Log("Dialog started");
        // Example: with progress 5 and initialProgress 3, the index is 2. If states has 2 entries,
        // the index is clamped to 1. With progress 2, the result is -1, which becomes 0 with a
        // warning.
        stateIndex = gameStatus.progress - initialProgress;
        if(stateIndex < 0)
        {
            Debug.LogWarning("Dialogue progresser has improperly set initial progress");
            stateIndex = 0;
        }
        if(stateIndex >= states.Length)
        {
            // An empty states array gives -1 here, so states must hold at least one entry.
            stateIndex = states.Length - 1;
        }
        StartCoroutine(Type());
    }

    IEnumerator Type()
    {
        yield return new WaitForSeconds(timeBeforeStart);
        TextCanvas.SetActive(true);
        for (int i = 0; i < states[stateIndex].sentences.Length; i++)
        {
            // The text is cleared per sentence inside the loop. A 10-letter line at a typeSpeed of
            // 0.02 takes 0.2 s to type, then stays for waitTime.
            DisplayText.text = "";
            foreach (char letter in states[stateIndex].sentences[i].ToCharArray())
            {
                DisplayText.text += letter;
                yield return new WaitForSeconds(typeSpeed);
            }
            yield return new WaitForSeconds(waitTime);
        }
        DisplayText.text = "";
        TextCanvas.SetActive(false);
        triggered = false;
    }
}
