/*
 * On an F12 press, gathers every GameObject in the scene, sends the FollowPlayer a fixed target
 * with following off, and turns each non-dynamic 2D rigidbody into a very light dynamic body on
 * layer 0.
 */
using UnityEngine;

public class ActualDeath : MonoBehaviour
{
    GameObject[] litteralyEverything;
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.F12))
        {
            litteralyEverything = FindObjectsOfType<GameObject>();
            FindObjectOfType<FollowPlayer>().SetFollow(false);
            FindObjectOfType<FollowPlayer>().SetTarget(new Vector3(-20,20,-70), 10, false, false);
            foreach (GameObject o in litteralyEverything)
            {
                Rigidbody2D rb = o.GetComponent<Rigidbody2D>();
                // Objects without a Rigidbody2D, and bodies that are already dynamic, keep their
                // mass and layer.
                if(rb && rb.bodyType != RigidbodyType2D.Dynamic)
                {
                    rb.bodyType = RigidbodyType2D.Dynamic;
                    rb.mass = .01f;
                    o.gameObject.layer = 0;
                }
            }
        }
    }
}
