using UnityEngine;

public class Brush : MonoBehaviour
{
    Animation anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animation>();
    }

    /// <summary>
    /// Plays the sway only for colliders tagged "player".
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "player")
        {
            anim.Play("Sway");
        }
    }
}
