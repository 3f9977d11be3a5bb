/*
 * Rotates this object by rotateDegrees about z when a layer 9 collider hits it. The turn starts
 * after waitTime and eases over rotationTime along rotateCurve. The rotating flag ignores hits
 * while a turn runs, and lastStart records the z angle reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotateOnCollision : MonoBehaviour
{
    [SerializeField]
    float rotateDegrees;
    [SerializeField]
    float waitTime;
    [SerializeField]
    float rotationTime = 1;
    [SerializeField]
    AnimationCurve rotateCurve;
    [SerializeField]
    Vector3 rotationTarget;
    public float lastStart;

   
    IEnumerator rotateCoroutine;
    bool rotating;

    float timePassed;
    Vector3 startRot;
  
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.layer == 9 && !rotating)
        {
            rotateCoroutine = Rotate();
            StartCoroutine(rotateCoroutine);
        }
    }

    IEnumerator Rotate()
    {
        rotating = true;
        // The target is taken from the current angle, so each hit adds rotateDegrees. For example,
        // from 350 with 30 degrees, the lerp runs from 350 to 380 instead of wrapping.
        rotationTarget = new Vector3(0, 0, transform.eulerAngles.z + rotateDegrees);
        startRot = transform.eulerAngles;
        yield return new WaitForSeconds(waitTime);
        timePassed = 0;
        while (timePassed < rotationTime)
        {
            transform.eulerAngles = Vector3.Lerp(startRot, rotationTarget, rotateCurve.Evaluate(timePassed / rotationTime));
            timePassed += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        transform.eulerAngles = rotationTarget;
        lastStart = transform.eulerAngles.z;
        rotating = false;
    }
}
