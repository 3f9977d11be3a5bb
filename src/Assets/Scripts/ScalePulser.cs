/*
 * Repeatedly grows a target transform evenly on all axes until its x scale reaches maxScale, then
 * shrinks it until x falls to minScale, starting a fresh coroutine for each cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScalePulser : MonoBehaviour
{
    [SerializeField]
    Transform pulserTransform;
    [SerializeField]
    float minScale = 1;
    [SerializeField]
    float maxScale = 2;
    [SerializeField]
    float pulseOutSpeed;
    [SerializeField]
    float pulseBackSpeed;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Pulse());   
    }

    IEnumerator Pulse()
    {


        while (pulserTransform.localScale.x < maxScale)
        {
            // Speed is in scale units per second: growing from 1 to 2 at speed 2 takes about half
            // a second, and x may overshoot slightly.
            pulserTransform.localScale += new Vector3(pulseOutSpeed, pulseOutSpeed, pulseOutSpeed) * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        while (pulserTransform.localScale.x > minScale)
        {
            pulserTransform.localScale -= new Vector3(pulseBackSpeed, pulseBackSpeed, pulseBackSpeed) * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        StartCoroutine(Pulse());
    }
}
