/*
 * Controls a full-screen white sprite overlay. Start sets the overlay opaque and fades it out.
 * FadeIn brings it back and then calls SceneLoader.TerminateDemo. The shared fading flag makes a
 * fade wait until any other fade has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DarknessFilter : MonoBehaviour
{
    SpriteRenderer sr;

    bool fading;
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        sr.color = new Color(1, 1, 1, 1);
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        // Waits out any fade that is already running, so the two fades never change alpha at the
        // same time.
        while (fading)
        {
            yield return new WaitForEndOfFrame();
        }
        fading = true;
        while (sr.color.a > 0f)
        {
            
            // Alpha drops 0.25 per second, so going from 1 to 0 takes about 4 s. It may end
            // slightly below 0.
            sr.color = new Color(1, 1, 1, sr.color.a - .25f * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        fading = false;
        
    }

    /// <summary>
    /// A caller must run this through StartCoroutine, because calling an iterator method on its own
    /// runs none of its body.
    /// </summary>
    public IEnumerator FadeIn()
    {
        while (fading)
        {
            yield return new WaitForEndOfFrame();
        }
        fading = true;
        while (sr.color.a < 1f)
        {

            // Alpha rises 0.1 per second, so a full fade-in takes about 10 s before TerminateDemo
            // runs.
            sr.color = new Color(1, 1, 1, sr.color.a + .1f * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        FindObjectOfType<SceneLoader>().TerminateDemo();
        fading = false;
    }

    void Update()
    {
        
    }
}
