/*
 * Rotates this object about z in an endless loop begun in Start. Each step waits waitTime, then
 * eases from the current angle to that angle plus rotateDegrees over rotationTime along
 * rotateCurve. It snaps to the target and starts the next step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Rotator : MonoBehaviour
{
    [SerializeField]
    float rotateDegrees;
    [SerializeField]
    float waitTime;
    [SerializeField]
    float rotationTime = 1;
    [SerializeField]
    AnimationCurve rotateCurve;
    Vector3 rotationTarget;
    public float lastStart;

    Rigidbody2D rb;
    float timePassed;
    Vector3 startRot;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        StartCoroutine(Rotate());
    }

    IEnumerator Rotate()
    {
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
        // Snapping covers the final frame, because the loop exits before timePassed reaches
        // rotationTime and the curve is never sampled at 1.
        transform.eulerAngles = rotationTarget;
        lastStart = transform.eulerAngles.z;
        StartCoroutine(Rotate());
    }
}
