/*
 * Runs a switch that powers a group of lights while something stays in its 2D trigger. Entering
 * shows the on sprite, plays a click and then a delayed buzz, and ramps every light up. Leaving
 * restores the off sprite, fades both audio sources and cuts the lights to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightPowerer : MonoBehaviour
{
    [SerializeField]
    Sprite[] switches = new Sprite[2];
    [SerializeField]
    float intensity;
    [SerializeField]
    List<PoweredLight> lights;
    [SerializeField]
    AudioClip switchClip;
    [SerializeField]
    AudioClip buzzClip;
    [SerializeField]
    AudioSource aS;
    [SerializeField]
    AudioSource aSLooped;

    SpriteRenderer sr;

    IEnumerator LightCoroutine;

    bool turningOnLights;
    // Start is called before the first frame update
    void Start()
    {
        // Replaces any inspector-assigned aS with this object's own AudioSource.
        aS = GetComponent<AudioSource>();
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = switches[0];
        foreach (PoweredLight light in lights)
        {
            light.PowerLight(false, 0f);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Halts a running fade or an earlier ramp so neither keeps changing the volumes and light
        // levels that are reset below.
        StopAllCoroutines();
        StartCoroutine(StartAudio());
        sr.sprite = switches[1];
        LightCoroutine = PowerLights();
        StartCoroutine(LightCoroutine);
       
    }

    IEnumerator PowerLights()
    {
        turningOnLights = true;
        float t = 0;
        float powerSpeed = 1f;
        // t rises by 1 per second, so an intensity of 3 takes about 3 seconds, and the last value
        // may overshoot intensity slightly.
        while (t < intensity)
        {
            t += powerSpeed * Time.deltaTime;
            foreach (PoweredLight light in lights)
            {
                light.PowerLight(true, t);
            }
            yield return new WaitForEndOfFrame();
        }
        turningOnLights = false;
    }
    
    IEnumerator StartAudio()
    {
        aS.Stop();
        aS.volume = 1;
        aS.pitch = 1;
        aSLooped.volume = 1;
        aSLooped.pitch = 1;
        aS.PlayOneShot(switchClip);
        yield return new WaitForSeconds(1f);
        aSLooped.PlayOneShot(buzzClip);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        sr.sprite = switches[0];
        StartCoroutine(FadeAudio());
        // The ramp must be stopped first: left running, it would power the lights again on its
        // next frame after they are cut below.
        if (turningOnLights)
        {
            StopCoroutine(LightCoroutine);
        }
        foreach (PoweredLight light in lights)
        {
            light.PowerLight(false, 0f);
        }
    }
    IEnumerator FadeAudio()
    {
        float fadeSpeed = 1;
        // Only aS.volume ends the loop. Both sources drop 1 volume per second and pitch at half
        // that rate, so from volume 1 the fade lasts about a second and ends near pitch 0.5.
        while (aS.volume > 0)
        {
            aS.volume -= fadeSpeed * Time.deltaTime;
            aS.pitch -= (fadeSpeed * Time.deltaTime) / 2;
            aSLooped.volume -= fadeSpeed * Time.deltaTime;
            aSLooped.pitch -= (fadeSpeed * Time.deltaTime)/ 2;
            yield return new WaitForEndOfFrame();
        }
        aS.Stop();
    }
}
