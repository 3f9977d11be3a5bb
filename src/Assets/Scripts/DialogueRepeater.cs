/*
 * When an object on layer 8 enters, shows one randomly picked sentence. After a one-second delay,
 * Type writes the sentence letter by letter. Update notices the completed text, and waitTime later
 * NextSentence clears it, hides the canvas and clears triggered. Each later entry picks a new
 * random line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class DialogueRepeater : MonoBehaviour
{
    public TextMeshProUGUI DisplayText;
    public string[] sentences;
    int index;
    public GameObject TextCanvas;
    [SerializeField] string post;
    [SerializeField] GameObject[] postObject;
    [SerializeField] float typeSpeed = .02f;
    [SerializeField] float waitTime = 2f;
    bool waiting;
    /// <summary>
    /// Serialized, so starting it as true blocks trigger entries until NextSentence runs, for
    /// example after a direct StartDialogue call.
    /// </summary>
    [SerializeField] bool triggered;

    // Start is called before the first frame update
    void Start()
    {
        TextCanvas.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 8 && !triggered)
        {
            StartDialogue();
            triggered = true;
        }
    }

    public void StartDialogue()
    {
        // The integer Random.Range excludes its maximum, so it returns 0 through Length - 1. An
        // empty array leaves 0, which is out of range.
        index = Random.Range(0, sentences.Length);
        StartCoroutine(Type());
    }


    // Update is called once per frame
    void Update()
    {
        // This is the same completion check as in DialogueManager. The waiting flag keeps it from
        // stacking AutoContinue calls during the pause.
        if (DisplayText.text == sentences[index] && !waiting)
        {
            StartCoroutine(AutoContinue());
        }
    }

    IEnumerator AutoContinue()
    {
        waiting = true;
        yield return new WaitForSeconds(waitTime);
        NextSentence();
        waiting = false;
    }

    IEnumerator Type()
    {
        yield return new WaitForSeconds(1);
        TextCanvas.SetActive(true);
        foreach (char letter in sentences[index].ToCharArray())
        {
            DisplayText.text += letter;
            yield return new WaitForSeconds(typeSpeed);
        }
    }

    /// <summary>
    /// There is no index advance, so each trigger shows exactly one sentence.
    /// </summary>
    public void NextSentence()
    {
        DisplayText.text = "";
        TextCanvas.SetActive(false);
        triggered = false;
    }
}
