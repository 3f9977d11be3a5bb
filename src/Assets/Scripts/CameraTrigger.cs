/*
 * A trigger zone that reconfigures the scene's FollowPlayer when an object on layer 8 enters it.
 * It passes on the follow flag, the target position camPos, the speed and the axis locks. The
 * FollowPlayer is looked up once in Start, and GetCamPos exposes camPos to other code.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour
{
    [SerializeField] private Vector3 camPos;
    [SerializeField] private bool follow;
    [SerializeField] private float followSpeed = 1f;

    [Header("Locks")]
    [SerializeField] private bool lockX;
    [SerializeField] private bool lockY;
    FollowPlayer followPlayer;
    void Start()
    {
        // FindObjectOfType returns null when no FollowPlayer exists, and the trigger handler then
        // fails.
        followPlayer = FindObjectOfType<FollowPlayer>();
    }

    public Vector3 GetCamPos()
    {
        return camPos;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Colliders on any other layer are ignored.
        if (collision.gameObject.layer == 8)
        {
            // The branch passes the serialized follow flag through unchanged.
            if (follow)
            {
                followPlayer.SetFollow(true);
            }
            else
            {
                followPlayer.SetFollow(false);
            }
            followPlayer.SetTarget(camPos, followSpeed, lockX, lockY);
            Debug.Log(name + " triggered by " + collision.name);
        }
        
    }
}
