/*
 * Performs one action the first time a collider tagged "player" enters. The type field picks the
 * action: 0 starts the linked dialogue, 1 spawns the prefab, and 2 sets the named animator bool to
 * true.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour
{
    [SerializeField] int type;

    [Header("Type 0")]
    [SerializeField] DialogueManager dialogueManager;
    [Header("Type 1")]
    [SerializeField] GameObject prefab;
    [Header("Type 2")]
    [SerializeField] Animator animator;
    [SerializeField] string animatorBool;
    
    bool triggered;
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "player" && !triggered)
        {

            // The checks are separate, but at most one type matches. Any other type value performs
            // no action and still marks the trigger as used.
            if (type == 0)
            {
                dialogueManager.StartDialogue();
            }
            if(type == 1)
            {
                // Passing transform makes the spawned prefab a child of this trigger object.
                Instantiate(prefab, transform);
            }
            if(type == 2)
            {
                animator.SetBool(animatorBool, true);
            }
            triggered = true;
        }
    }


}
