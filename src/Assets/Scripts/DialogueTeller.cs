/*
 * Shows the next sentence in order each time an object on layer 8 enters. Once the sentences run
 * out, entries have no effect. When lookingForItem is set and the InventoryManager holds
 * desiredItemID, an entry instead types itemSentence, opens a Door and stops looking for the item.
 * Both paths end in AutoContinue. After waitTime, AutoContinue calls NextSentence, which advances
 * the index, clears and hides the text, and clears triggered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class DialogueTeller : MonoBehaviour
{
    public TextMeshProUGUI DisplayText;
    InventoryManager iM;
    public string[] sentences;
    [SerializeField] string itemSentence;
    int index;
    public GameObject TextCanvas;
    [SerializeField] string post;
    [SerializeField] GameObject[] postObject;
    [SerializeField] float typeSpeed = .02f;
    [SerializeField] float waitTime = 2f;
    bool waiting;
    /// <summary>
    /// Serialized, so it can start as true, which ignores entries until Untrigger is called.
    /// </summary>
    [SerializeField] bool triggered;
    [SerializeField] bool lookingForItem;
    [SerializeField] int desiredItemID;

    // Start is called before the first frame update
    void Start()
    {
        TextCanvas.SetActive(false);
        iM = FindObjectOfType<InventoryManager>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 8 && !triggered)
        {

            // The item check runs first. Because lookingForItem is cleared afterwards, the item
            // line plays at most once.
            if (iM.ContainsItem(desiredItemID) && lookingForItem)
            {
                triggered = true;
                StartCoroutine(ItemDialogue());
            }
            else
            {
                StartDialogue();
            }
        }
    }

    public void StartDialogue()
    {
        // StartDialogue sets triggered only when a sentence remains. Example: with 3 sentences,
        // entries show 0, 1 and 2, and a fourth entry does nothing.
        if(index < sentences.Length)
        {
            triggered = true;
            StartCoroutine(Type(index));
        }
    }
    
    IEnumerator ItemDialogue()
    {
        yield return new WaitForSeconds(1);
        TextCanvas.SetActive(true);
        foreach (char letter in itemSentence.ToCharArray())
        {
            DisplayText.text += letter;
            yield return new WaitForSeconds(typeSpeed);
        }
        // Example: an index of 1 drops to 0 here, and NextSentence raises it back to 1, so the
        // next entry still plays sentences[1].
        index--; //NextSentence steps past the item line, not past a sentence.
        StartCoroutine(AutoContinue());
        // This opens whichever Door FindObjectOfType returns, not a serialized reference, once the
        // item line is fully typed.
        FindObjectOfType<Door>().OpenDoor();
        lookingForItem = false;
    }


    IEnumerator AutoContinue()
    {
        waiting = true;
        yield return new WaitForSeconds(waitTime);
        NextSentence();
        waiting = false;
    }
    /// <summary>
    /// Type starts AutoContinue itself rather than relying on an Update check.
    /// </summary>
    IEnumerator Type(int i)
    {
        Debug.Log("'Stunna-Boy-Tellin 'em");
        yield return new WaitForSeconds(1);
        TextCanvas.SetActive(true);
        foreach (char letter in sentences[i].ToCharArray())
        {
            DisplayText.text += letter;
            yield return new WaitForSeconds(typeSpeed);
        }
        StartCoroutine(AutoContinue());
    }

    public void NextSentence()
    {
        index++;
        DisplayText.text = "";
        TextCanvas.SetActive(false);
        Untrigger();
    }

    /// <summary>
    /// Public, so other objects can re-arm the trigger.
    /// </summary>
    public void Untrigger()
    {
        triggered = false;
    }
}
