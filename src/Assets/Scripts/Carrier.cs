/*
 * Links a character to the GameStatus flag at index cInt. finishTalking shows the body, sets the
 * animator's doneTalking bool and records the flag. SetInted reads the flag back: when it is set,
 * SetInted hides this object and re-runs its child DialogueManager's Post; otherwise it shows the
 * object. EndDemo hands off to the SceneLoader.
 */
using UnityEngine;

public class Carrier : MonoBehaviour
{
    [SerializeField] GameStatus gameStatus;
    Animator animator;
    [SerializeField] GameObject body;
    [SerializeField] int cInt;
    public bool cInted;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        
    }

    public void finishTalking()
    {
        body.SetActive(true);
        animator.SetBool("doneTalking", true);
        gameStatus.cInted(cInt);
    }
    public void EndDemo()
    {
        FindObjectOfType<SceneLoader>().TerminateDemo();
    }

    public void SetInted()
    {
        cInted = gameStatus.GetCInted(cInt);
        Debug.Log(gameObject.name + " has been interacted with: " + cInted.ToString());
        if (cInted)
        {
            gameObject.SetActive(false);
            // Passing true includes inactive children, which matters because this object was just
            // deactivated.
            gameObject.GetComponentInChildren<DialogueManager>(true).Post();
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
}
