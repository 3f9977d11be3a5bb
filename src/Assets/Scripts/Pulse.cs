/*
 * Pulses a Light forever. After a random wait between minWaitTime and maxWaitTime, it raises
 * intensity to maxIntensity at pulseInSpeed per second. It then lowers intensity to minIntensity
 * at pulseOutSpeed per second and starts itself again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pulse : MonoBehaviour
{
    [SerializeField]
    float minWaitTime = 1;
    [SerializeField]
    float maxWaitTime = 10;

    [SerializeField]
    float minIntensity = 1f;
    [SerializeField]
    float maxIntensity = 3f;

    [SerializeField]
    float pulseInSpeed = 1f;
    [SerializeField]
    float pulseOutSpeed = 0.5f;
    [SerializeField]
    Light light;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LightPulse());
    }

    IEnumerator LightPulse()
    {
        yield return new WaitForSeconds(Random.Range(minWaitTime, maxWaitTime));
        // Example: from intensity 1 to 3 at speed 1 the rise takes about 2 seconds, and at the
        // default out speed of 0.5 the fall takes about 4.
        while (light.intensity < maxIntensity)
        {
            light.intensity += pulseInSpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        while (light.intensity > minIntensity)
        {
            light.intensity -= pulseOutSpeed * Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        StartCoroutine(LightPulse());
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
