/*
 * Plays an enter or exit animation when a layer 8 collider enters or leaves the trigger, using the
 * animator's playerNear bool to remember whether one is inside.
 */
using UnityEngine;

public class Popper : MonoBehaviour
{
    [SerializeField]
    Animator animator;
    [SerializeField]
    string enterAnimName;
    [SerializeField]
    string exitAnimName;
    // Start is called before the first frame update
    void Start()
    {
        animator.SetBool("playerNear", false);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.layer == 8)
        {
            Debug.Log("Player entered");
            // The bool check keeps a second overlapping layer 8 collider from restarting the enter
            // animation.
            if (animator.GetBool("playerNear") == false)
            {
                animator.CrossFade(enterAnimName, 0.25f); 
            }
            animator.SetBool("playerNear", true);
        }
    }

        private void OnTriggerExit2D(Collider2D collision)
    {

        if (collision.gameObject.layer == 8)
        {
            Debug.Log("Player left");

            if (animator.GetBool("playerNear") == true)
            {
                animator.CrossFade(exitAnimName, 0.25f);
            }
            animator.SetBool("playerNear", false);
            
        }
    }
}
