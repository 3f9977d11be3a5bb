using UnityEngine;

public class Door : MonoBehaviour
{
    Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }

    /// <summary>
    /// Names must match the Animator's state names.
    /// </summary>
    public void OpenDoor()
    {
        anim.Play("Door_Open");
        Debug.Log("Opening door");
    }

    public void CloseDoor()
    {
        anim.Play("Door_Close");
    }
}
