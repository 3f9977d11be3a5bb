/*
 * Drives a hanging bell. Each frame its z rotation follows how far the spring joint's anchor has
 * moved vertically from its starting height. A collision rings it, saves through GameStatus and
 * starts the DarknessFilter fade-in. The audioReady flag blocks repeat rings until a trigger exit
 * re-arms it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PhysicalBell : MonoBehaviour
{
    [SerializeField]
    SpringJoint2D springJoint;
    [SerializeField]
    AudioSource audioSource;

    float anchorStartHeight;
    float anchorHeightDelta;
    [SerializeField]
    float timeBetweenRings = 1;
    [SerializeField]
    bool audioReady = true;
    // Start is called before the first frame update
    void Start()
    {
        // Captured once in world space; every later height is measured against it.
        anchorStartHeight = springJoint.gameObject.transform.TransformPoint(springJoint.anchor).y;
    }
    IEnumerator TestRecalc()
    {
        yield return new WaitForSeconds(15);
        anchorStartHeight = springJoint.gameObject.transform.TransformPoint(springJoint.anchor).y;
    }
    // Update is called once per frame
    void Update()
    {
        anchorHeightDelta = springJoint.gameObject.transform.TransformPoint(springJoint.anchor).y - anchorStartHeight;
        // Example: an anchor 0.4 units above its start height tilts the bell 10 degrees.
        transform.eulerAngles = new Vector3(0, 0, anchorHeightDelta * 25);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Debug.Log("Playing bell");
        if (audioReady)
        {
            audioReady = false;
            audioSource.PlayOneShot(audioSource.clip);
            FindObjectOfType<GameStatus>().Save();
            StartCoroutine(FindObjectOfType<DarknessFilter>().FadeIn());
        }

        
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        audioReady = true;
    }
    IEnumerator audioTimer()
    {
        audioReady = false;
        yield return new WaitForSeconds(timeBetweenRings);
        audioReady = true;
    }
}
