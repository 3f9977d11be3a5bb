/*
 * Locks or frees a door by switching its Rigidbody2D mass between 9999, which is too heavy to
 * push, and 0.1, which is light enough to shove.
 */
using UnityEngine;

public class LockerDoor : MonoBehaviour
{
    [SerializeField]
    float closedAngle;
    public bool locked = true;
    Rigidbody2D rb;
    Transform originalTransform;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();

        // Overrides the serialized flag, so every door starts locked.
        setLock(true);
    }
    public void setLock(bool l)
    {
        locked = l;
        if (!locked)
        {
            rb.mass = 0.1f;
        }
        else
        {
            rb.mass = 9999;
        }
    }
}
