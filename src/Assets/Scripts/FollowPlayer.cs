/*
 * Moves this object each physics step toward either the player or a fixed target. FixedUpdate runs
 * Follow and then GoToTarget, and the follow flag set by SetFollow decides which of the two acts,
 * so only one moves the object per step. SetTarget stores the target and the per-axis locks that
 * both paths read. A locked axis stays pinned to the target's value, while a free axis tracks the
 * player when following or eases toward the target when not.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    [SerializeField]
    private Launcher player;
    private float speed;
    [SerializeField]
    private float minSpeed = 1f;
    float initialDistance;
    public Vector3 targetPos;
    public bool follow;
    bool lockX,lockY;
    // Start is called before the first frame update
    void Start()
    {
        if (!player)
        {
            player = GameObject.FindObjectOfType<Launcher>();

        }
    }

    
        // Update is called once per frame
    void FixedUpdate()
    {
        Follow();
        GoToTarget();

        
    }

    private void Follow()
    {
        Vector2 currentPos = Camera.main.WorldToViewportPoint(player.transform.position);

        if (follow)
        {
                float dist = Vector2.Distance(transform.position,player.transform.position);
                // Speed grows with the square of the distance. At 3 units away with minSpeed 1,
                // speed is 3*3+1 = 10 units per second, so the object closes fast when far and
                // slows near the player. This overwrites the value passed to SetTarget.
                speed = (dist * dist) + minSpeed;

                if (lockX && lockY)
                {
                    transform.position = targetPos;
                }
                else if (lockX)
                {
                    // With only X locked, the object first travels straight to the target. Once x
                    // matches exactly, it slides along Y toward the player's height, with x held
                    // at the target.
                    if (transform.position.x != targetPos.x)
                    {
                        transform.position = Vector3.MoveTowards(transform.position,
                        targetPos, speed * Time.deltaTime);
                    }else
                    transform.position = Vector3.MoveTowards(new Vector3(targetPos.x, transform.position.y, transform.position.z),
                    new Vector3(targetPos.x, player.transform.position.y, targetPos.z),
                    speed * Time.deltaTime);
                }
                else if (lockY)
                {
                    // This mirrors the X-locked case: the object reaches the target first, then
                    // slides along X toward the player's x with y held.
                    if (transform.position.y != targetPos.y)
                    {
                        transform.position = Vector3.MoveTowards(transform.position,
                        targetPos, speed * Time.deltaTime);
                    }else
                    transform.position = Vector3.MoveTowards(new Vector3(transform.position.x,targetPos.y, transform.position.z),
                    new Vector3(player.transform.position.x,targetPos.y, targetPos.z),
                    speed * Time.deltaTime);
                }
                else
                {
                    // With both axes free, the object chases the player's x and y but uses the
                    // target's z, which keeps its depth offset from the player.
                    transform.position = Vector3.MoveTowards(transform.position,
                    player.transform.position + new Vector3(0, 0, targetPos.z), speed * Time.deltaTime);
                }
        }
    }

    private void GoToTarget()
    {
        // The exact Vector3 comparison lets this run until MoveTowards lands precisely on the
        // target.
        if(transform.position != targetPos && !follow)
        {
            // Return speed grows linearly with distance. At 4 units away with minSpeed 1, it is
            // 4*2+1 = 9 units per second.
            float dist = Vector2.Distance(transform.position, targetPos) * 2 + minSpeed;
            if (lockX && lockY)
            {
                transform.position = targetPos;
            }
            else if (lockX)
            {
                // The start point is snapped to the target's x before moving, so the locked axis
                // jumps at once and only y and z are eased.
                transform.position = Vector3.MoveTowards(new Vector3(targetPos.x, transform.position.y, transform.position.z),
                    targetPos, dist * Time.deltaTime);
            }
            else if (lockY)
            {
                transform.position = Vector3.MoveTowards(new Vector3(transform.position.x, targetPos.y, transform.position.z),
                    targetPos, dist * Time.deltaTime);
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position,
                     targetPos, dist * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Supplying both locks makes the next step teleport the object to newPos.
    /// </summary>
    public void SetTarget(Vector3 newPos, float s, bool x, bool y)
    {
        speed = s;
        targetPos = newPos;
        lockX = x;
        lockY = y;
        initialDistance = Vector3.Distance(transform.position, targetPos);
    }

    public void SetFollow(bool f)
    {
        follow = f;
    }
}
