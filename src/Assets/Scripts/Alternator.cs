/*
 * Moves the object back and forth between two serialized positions for as long as it is active.
 * Start snaps it to startingPos and launches the coroutine. Each cycle waits waitTime, moves to
 * endingPos at speed units per second, waits again, moves back, and then starts a fresh copy of
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Alternator : MonoBehaviour
{
    [SerializeField] private Vector3 startingPos;
    [SerializeField] private Vector3 endingPos;
    [SerializeField] private float speed;
    [SerializeField] private float waitTime;
    void Start()
    {
        transform.position = startingPos;
        StartCoroutine(Alternate());
    }

    IEnumerator Alternate()
    {
        yield return new WaitForSeconds(waitTime);
        // The exact equality check ends the loop because MoveTowards clamps at the target. If
        // speed is zero, the loop never ends and the object stays put.
        while (transform.position != endingPos)
        {
            transform.position = Vector3.MoveTowards(transform.position, endingPos, speed * Time.deltaTime);
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds(waitTime);
        while (transform.position != startingPos)
        {
            transform.position = Vector3.MoveTowards(transform.position, startingPos, speed * Time.deltaTime);
            yield return new WaitForFixedUpdate();
        }
        // A new coroutine starts for the next cycle, and this one finishes right after.
        StartCoroutine(Alternate());
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
