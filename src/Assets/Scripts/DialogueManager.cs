/*
 * Types a sequence of sentences one character at a time into DisplayText. StartDialogue begins
 * typing sentences[index]. Update watches for the text to equal the full sentence and then starts
 * AutoContinue. After waitTime, AutoContinue calls NextSentence, which clears the text and types
 * the next sentence. After the last sentence, it hides the canvas and runs Post. Post acts on the
 * postObject entries according to the post string, and Carrier.SetInted also calls Post.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class DialogueManager : MonoBehaviour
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

    // Start is called before the first frame update
    void Start()
    {
        TextCanvas.SetActive(false);
    }

    public void StartDialogue()
    {
        StartCoroutine(Type());
    }


    // Update is called once per frame
    void Update()
    {
        // The waiting flag stops a new AutoContinue from starting every frame during the pause. An
        // empty sentence matches cleared text at once.
        if(DisplayText.text == sentences[index] && !waiting)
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
        TextCanvas.SetActive(true);
        // Letters are appended, so the text must be empty beforehand. NextSentence clears it, and
        // the first sentence relies on the text starting empty.
        foreach (char letter in sentences[index].ToCharArray())
        {
            DisplayText.text += letter;
            yield return new WaitForSeconds(typeSpeed);
        }
    }

    public void NextSentence()
    {
        // Example: with 3 sentences, the index goes 0, 1, 2, and the call made while at index 2
        // takes the else branch.
        if(index < sentences.Length - 1)
        {
            index++;
            DisplayText.text = "";
            StartCoroutine(Type());
        }
        else
        {
            // The index is not reset here, so a later StartDialogue types the last sentence again
            // and then runs Post again.
            DisplayText.text = "";
            TextCanvas.SetActive(false);
            Post();
            
        }
    }

    public void Post()
    {
        // "carrier0" needs a Carrier at postObject[0] and a Door at postObject[1]. "carrier1"
        // needs only the Carrier. Any other value does nothing.
        if(post == "carrier0")
        {
            postObject[0].GetComponent<Carrier>().finishTalking();
            postObject[1].GetComponent<Door>().OpenDoor();
        }
        else if(post == "carrier1")
        {
            postObject[0].GetComponent<Carrier>().finishTalking();
        }
    }
}
