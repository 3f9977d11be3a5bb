/*
 * Animates a lamp with two independent coroutines. Pulse now and then plays an intensity curve on
 * all lights. Flicker fires short bursts that dim one random light, mute the audio and swap the
 * sprite. The flickering flag stops Pulse from writing intensities during a burst.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
public class Lamp : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve pulseCurve;
    [SerializeField]
    private Sprite[] lamps = new Sprite[2];
    [SerializeField]
    private Light2D[] lights = new Light2D[1];
    private float pulseValue = 1;
    private float rand;
    private bool flickering = false;
    private SpriteRenderer sr;
    private AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        // Starting the coroutines before sr and audioSource are fetched works, because Flicker
        // waits several seconds before it uses them.
        StartCoroutine(Flicker());
        StartCoroutine(Pulse());
        foreach(Light2D light in lights)
        {
            light.intensity = 1;
        }
        sr = GetComponent<SpriteRenderer>();
        audioSource = GetComponent<AudioSource>();
    }


    private IEnumerator Pulse()
    {
        while (true)
        {
            float timePassed = 0;
            // Integer Random.Range excludes its maximum, so pauses last 10 to 29 whole seconds.
            // After the curve runs to its last key, the lights keep its final value.
            yield return new WaitForSeconds(Random.Range(10, 30));
            while (timePassed < pulseCurve[pulseCurve.length - 1].time)
            {
                pulseValue = pulseCurve.Evaluate(timePassed);
                if (!flickering)
                {
                    foreach (Light2D light in lights)
                    {
                        light.intensity = pulseValue;
                    }
                }
                timePassed += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    private IEnumerator Flicker()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(5f, 10f));
            // The bound is drawn again from 1 to 9 on every check, so burst length varies. Each
            // flash lasts 0.1 s, and for half of that the lamps[1] sprite shows.
            for (int i = 0; i < Random.Range(1, 10); i++)
            {
                
                flickering = true;
                int rand = Random.Range(0, lights.Length);
                lights[rand].intensity = Random.Range(0, pulseValue);
                audioSource.mute = true;
                sr.sprite = lamps[1];
                
                yield return new WaitForSeconds(0.05f);
                sr.sprite = lamps[0];
                lights[rand].intensity = pulseValue;
                audioSource.mute = false;
                yield return new WaitForSeconds(0.05f);
                
                
            }
            flickering = false;

        }
    }
}
