/*
 * Plays the clip in bursts whose size goes up by one each time and wraps from 12 back to 1. Start
 * caches the AudioSource and starts a loop that launches a burst every timeBetweenRings seconds.
 * Each burst plays numOfRings one-shots, spaced betweenRingTime apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bell : MonoBehaviour
{
    AudioSource audioSource;
    [SerializeField] private float betweenRingTime = 1;
    [SerializeField] private float timeBetweenRings = 60f;
    [SerializeField] AudioClip clip;
    [SerializeField] private int numOfRings;
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        StartCoroutine(RingEveryAmountOfTime(timeBetweenRings));
    }

    IEnumerator RingEveryAmountOfTime(float t)
    {
        while(true)
        {
            // The burst runs as its own coroutine, so the wait of t begins right away. A burst
            // longer than t, such as 12 rings at 1 s each against t = 5, would overlap the next
            // one.
            StartCoroutine(RingBells(numOfRings));
            numOfRings += 1;
            // Example: a count of 12 plays twelve rings, becomes 13, and resets to 1. A starting
            // count of 0 makes the first burst silent.
            if (numOfRings > 12)
            {
                numOfRings = 1;
            }
            yield return new WaitForSeconds(t);
        }
    }

    IEnumerator RingBells(int rings)
    {
        for (int r = 0; r < rings; r++)
        {
            audioSource.PlayOneShot(clip);

            yield return new WaitForSeconds(betweenRingTime);
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
