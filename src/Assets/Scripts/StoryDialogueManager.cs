/*
 * Plays an intro story as a slideshow. Each sentence is typed out letter by letter with a click
 * sound over its matching frame image, which fades in from black and back out. After the last
 * sentence, or on a skip, it asks the SceneLoader to load the select screen and fades the text. It
 * also switches on-screen hints between keyboard and gamepad images when the control scheme
 * changes.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;

public class StoryDialogueManager : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI DisplayText;
    [SerializeField] float typeSpeed = 0.02f;
    [SerializeField] float waitTime = 1;
    [SerializeField] public string[] sentences;
    [SerializeField] Image frame;
    [SerializeField]
    Sprite[] frames;
    int index;
    public GameObject TextCanvas;
    PlayerInput playerInput;
    string currentControlScheme;
    AudioSource audioSource;

    int hintType = 0; // 0 = Keyboard

    [SerializeField] AudioClip typeClip;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        playerInput = GetComponent<PlayerInput>();
        TextCanvas.SetActive(false);
        // A duration of 0 makes the frame black at once, so the first Type call fades it in from
        // black.
        frame.CrossFadeColor(Color.black, 0, false, false);
        SetHintType(0);
        StartDialogue();   
    }

    public void StartDialogue()
    {
        StartCoroutine(Type());
    }

    public void Skip()
    {
        StopAllCoroutines();
        StartCoroutine(EndStoryDialogue());
    }

    public void OnSkip(InputAction.CallbackContext value)
    {
        // Input callbacks also fire in the performed and canceled phases; acting only on started
        // skips once per press.
        if (value.started)
        {
            Skip();
        }
    }

    IEnumerator StartNextScentence()
    {
        yield return new WaitForSeconds(waitTime);
        NextSentence();
    }

    IEnumerator Type()
    {
        TextCanvas.SetActive(true);
        // frames needs an entry for every sentence index.
        frame.sprite = frames[index];
        frame.CrossFadeColor(Color.white, 1, false, false);

        foreach (char letter in sentences[index].ToCharArray())
        {
            DisplayText.text += letter;
            if (!char.IsWhiteSpace(letter))
            {
                audioSource.PlayOneShot(typeClip);
            }
            yield return new WaitForSeconds(typeSpeed);
        }
        yield return new WaitForSeconds(waitTime);
        frame.CrossFadeColor(Color.black, 1, false, false);
        yield return new WaitForSeconds(1f);

        NextSentence();
    }

    public void NextSentence()
    {
        // With three sentences, indexes 0 and 1 advance to the next sentence and index 2 ends the
        // dialogue.
        if (index < sentences.Length - 1)
            {
                index++;
                DisplayText.text = "";
                StartCoroutine(Type());
            }

            else
            {

                StartCoroutine(EndStoryDialogue());
            }
    }

    IEnumerator EndStoryDialogue()
    {
        FindObjectOfType<SceneLoader>().LoadSelect();
        DisplayText.CrossFadeColor(Color.black, 2, false, false);
        yield return new WaitForSeconds(2);
        TextCanvas.SetActive(false);
    }

    public void OnControlsChanged()
    {
        Debug.Log("Controls changed");
        // currentControlScheme starts as null, so the first callback always applies a hint type
        // unless the scheme is also null. Any scheme other than Gamepad counts as keyboard.
        if (playerInput.currentControlScheme != currentControlScheme)
        {
            currentControlScheme = playerInput.currentControlScheme;
            if (currentControlScheme == "Gamepad")
            {
                Debug.Log("Using gamepad");
                SetHintType(1);
            }
            else
            {
                Debug.Log("Using Keyboard");
                SetHintType(0);
            }
        }
    }

    void SetHintType(int t)
    {
        hintType = t;
        // Only Hint objects present at this moment receive the type.
        Hint[] hints = FindObjectsOfType<Hint>();
        foreach(Hint hint in hints)
        {
            hint.SetHintImages(hintType);
        }
        Debug.Log("Hint Types Set");
    }
}
