/*
 * Drives one arm of a climbing body. Every frame it checks for a wall on layer 10 near the hand,
 * stores that wall's body for grabbing and starts breaking blocks tagged "break". When no wall is
 * in reach it asks the Launcher to release this arm. It then snaps the hand back to its rest
 * position. The Launcher calls in for jump and crawl animations, the walking hinge joint and
 * impact sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Grabber : MonoBehaviour
{
    [SerializeField]
    private Launcher player;
    [SerializeField]
    public GameObject hand;
    [SerializeField]
    private GameObject grabTarget;
    /// <summary>
    /// This is the hand's rest position in local space, and Update writes it back every frame after
    /// the wall check.
    /// </summary>
    [SerializeField]
    private Vector2 defaultPos;
    public float grabRadius = 1.0f;
    /// <summary>
    /// This starts true, so the first frame with no wall in reach calls player.Ungrab for this arm.
    /// In this class only WalkUngrab sets it false.
    /// </summary>
    public bool grabbing = true;
    [SerializeField]
    public HingeJoint2D grabJoint;
    [SerializeField]
    public FixedJoint2D grabFixedJoint;
    [SerializeField]
    private Sprite ArmClosed;
    [SerializeField]
    private Sprite ArmOpen;
    [SerializeField]
    private AudioClip stepClip;
    public bool collidingWithWall;
    public bool tryingGrab;
    [SerializeField]
    public Collider2D collider;
    public Rigidbody2D rb;
    public AnimationClip compress;
    SpriteRenderer spriteRenderer;
    private ParticleSystem rubbleParticleSystem;
    Animation anim;
    AudioSource audioSource;

    /// <summary>
    /// This holds the body of the last layer-10 collider found around the hand, or null when there
    /// is none. TryGrab and WalkGrab attach to it.
    /// </summary>
    public Rigidbody2D collidingWallRB;

    // Start is called before the first frame update
    [Header("Toggles")]
    [SerializeField]
    private bool setVisuals;
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        audioSource = GetComponent<AudioSource>();
        if (!collider) 
        {
            collider = GetComponent<Collider2D>();
        }
        anim = GetComponent<Animation>();
        rb = GetComponent<Rigidbody2D>();
        rubbleParticleSystem = GetComponentInChildren<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        CheckWallCollisions();
        resetPos();
        if (setVisuals)
        {
            SetVisuals();
        }
    }

    private void CreateFrictionParticles()
    {
        if (collidingWithWall)
        {
            if (rb.velocity.magnitude > 10)
            {
                Debug.Log("Emmisioning");
                var emission = rubbleParticleSystem.emission;
                emission.rateOverTime = rb.velocity.magnitude;

                emission.enabled = true;
                return;
            }
        }
        {
            var emission = rubbleParticleSystem.emission;
            emission.enabled = false;
        }
    }

    private void CheckWallCollisions()
    {
        RaycastHit2D hit = CheckRaycast();
        if(hit.collider != null && hit.collider.gameObject.layer == 10)
        {
            collidingWallRB = hit.collider.gameObject.GetComponent<Rigidbody2D>();
            collidingWithWall = true;
            if(hit.collider.tag == "break")
            {
                hit.collider.GetComponent<BreakingBlock>().TriggerBreak();
            }
        }
        else if(hit.collider != null && hit.collider.gameObject.layer== 11)
        {
            collidingWithWall = true;
            if(grabbing)
            {
                player.Ungrab(this);
                Debug.Log(this.gameObject.name + "!no longer colliding with wall and ungrabbing");
            }
        }
        else if(hit.collider == null)
        {
            collidingWallRB = null;
            collidingWithWall = false;
            if(grabbing)
            {
                player.Ungrab(this);
                Debug.Log(this.gameObject.name + "!no longer colliding with wall and ungrabbing");
            }
        }
    }

    private void ReadVelocity()
    {
        Debug.Log(this.name + ": " + this.GetComponent<Rigidbody2D>().velocity.magnitude);
        if(this.GetComponent<Rigidbody2D>().velocity.magnitude > 0.0001 && grabbing)
        {
            player.Ungrab(this);
        }
    }

    private void SetVisuals()
    {
        // The arm is closed and gray while holding a wall. It is open and white while the Launcher
        // tries to grab and this arm is free. Otherwise it is closed and white.
        if(collidingWithWall && grabbing)
        {
            
            spriteRenderer.sprite = ArmClosed;
            spriteRenderer.color = Color.gray;
        }
        else if(!grabbing && player.tryingGrab)
        {
            
            spriteRenderer.sprite = ArmOpen;
            spriteRenderer.color = Color.white;
        }
        else
        {
            
            spriteRenderer.sprite = ArmClosed;
            spriteRenderer.color = Color.white;
        }
    }

    private void resetPos()
    {
        hand.transform.localPosition = defaultPos;
    }

    private IEnumerator TryGrab()
    {
        tryingGrab = true;
        // Only a free arm with a stored wall passes its hand and that body to the Launcher.
        // tryingGrab is raised and cleared before the first yield.
        if(!grabbing && collidingWallRB != null)// if its not grabbing and colliding with a wall it grabs it
        {
            Debug.Log(this.gameObject.name + "Succesfully grabbing");
            player.Grab(this.hand, collidingWallRB);
        }
        tryingGrab = false;
        yield return new WaitForEndOfFrame();
    }

    private RaycastHit2D CheckRaycast()
    {
        // 1 << 10 is 1024, a mask for layer 10 alone. With distance 0 the cast acts as an overlap
        // test, so any collider within grabRadius (1 unit by default) of the hand counts.
        int layerMask = 1 << 10;
        Debug.DrawRay(hand.transform.position, (grabRadius) * (grabTarget.transform.position - hand.transform.position), Color.cyan, Time.deltaTime);
        return Physics2D.CircleCast(hand.transform.position, grabRadius, grabTarget.transform.position - hand.transform.position, 0, layerMask);
    }

    public void Jump()
    {
        anim.enabled = true;
        anim.Play("Compress");
    }

    public void Walk(bool right)
    {
        anim.enabled = true;
        if (right)
        {
            // This plays CrawlRight when this Animation has a clip by that name, and
            // LeftArmCrawlRight otherwise, so one script serves both clip namings.
            if (anim.GetClip("CrawlRight"))
            {
                anim.Play("CrawlRight");
            } else
            {
                anim.Play("LeftArmCrawlRight");
            }
        }else
        {
            if (anim.GetClip("CrawlLeft"))
            {
                anim.Play("CrawlLeft");
            } else
            {
                anim.Play("LeftArmCrawlLeft");
            }
        }
    }

    public void StopWalking()
    {
        if (anim.GetClip("CrawlRight"))
        {
            anim.Stop("CrawlRight");
        } else
        {
            anim.Stop("LeftArmCrawlRight");
        }
        anim.enabled = false;
        transform.localScale = Vector3.one;
    }

    public void WalkGrab()
    {
        // collidingWallRB must be set, because its collider is read first. The hinge anchor is in
        // the wall's local space, so the wall point nearest the hand is converted with
        // InverseTransformPoint.
        Collider2D col = collidingWallRB.GetComponent<Collider2D>();
        if (!grabbing)
        {
            grabJoint.connectedBody = collidingWallRB;
            grabJoint.connectedAnchor = collidingWallRB.transform.InverseTransformPoint(col.ClosestPoint(hand.transform.position));
            grabJoint.enabled = true;
        }
    }

    public void WalkUngrab()
    {
        // Both joints are detached and the arm is marked free, so CheckWallCollisions stops asking
        // the Launcher to ungrab it.
        grabJoint.enabled = false;
        grabJoint.connectedBody = null;
        grabJoint.connectedAnchor = new Vector2(0, 0);
        //ungrab hand
        grabFixedJoint.enabled = false;
        grabFixedJoint.connectedBody = null;
        grabFixedJoint.connectedAnchor = new Vector2(0, 0);
        grabbing = false;
    }

    public void PlayStepAudio(float vol)
    {
        audioSource.PlayOneShot(stepClip, vol);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!player.walking)
        {
            // Only impacts above 5 units/s while not walking make a sound, at a volume of
            // speed/30. For example, a 15 units/s hit plays at 0.5.
            if(collision.relativeVelocity.magnitude > 5)
            {
                float vol = collision.relativeVelocity.magnitude / 30;
                PlayStepAudio(vol);
            }
        }
            
    }

}
