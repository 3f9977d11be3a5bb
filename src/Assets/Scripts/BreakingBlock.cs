/*
 * A platform that crumbles after the player touches it or after TriggerBreak is called, vanishes,
 * and then fades back. The breaking flag lets only one break sequence run at a time. The sequence
 * steps through the phase sprites, turns off the renderer and every collider for respawnTime, then
 * restores them and raises alpha back to full.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BreakingBlock : MonoBehaviour
{
    [Header("Sprites")]
    [SerializeField] private Sprite[] phases = new Sprite[4];

    [Header("Parameters")]
    [SerializeField] private float breakSpeed = 1f;
    [SerializeField] private float respawnTime = 3f;
    SpriteRenderer sr;

    Collider2D[] colliders;

    /// <summary>
    /// Stays true from the first step until the fade-in completes, so touches during respawn are
    /// ignored.
    /// </summary>
    bool breaking = false;
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        colliders = GetComponents<Collider2D>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "player" && !breaking)
        {
            StartCoroutine(StartBreak());
        }
    }

    public void TriggerBreak()
    {
        if (!breaking)
        {
            StartCoroutine(StartBreak());
        }
    }

    IEnumerator StartBreak()
    {
        breaking = true;
        // Each of the four waits lasts breakSpeed, so with the default of 1 the block disappears 4
        // s after the touch.
        yield return new WaitForSeconds(breakSpeed);
        sr.sprite = phases[1];
        yield return new WaitForSeconds(breakSpeed);
        sr.sprite = phases[2];
        yield return new WaitForSeconds(breakSpeed);
        sr.sprite = phases[3];
        yield return new WaitForSeconds(breakSpeed);
        // Hiding the renderer and disabling every collider lets objects pass through the empty
        // space.
        sr.enabled = false;
        foreach (Collider2D c in colliders)
        {
            c.enabled = false;
        }
        // The sprite is reset to intact with zero alpha before it is re-enabled, so it reappears
        // invisible and then fades in.
        sr.sprite = phases[0];
        sr.color = new Color(1,1,1,0);
        yield return new WaitForSeconds(respawnTime);
        sr.enabled = true;
        foreach (Collider2D c in colliders)
        {
            c.enabled = true;
        }
        // Alpha rises about 1 per second, so the fade takes roughly a second. The colliders are
        // already solid during this time.
        while (sr.color.a < 1)
        {
            Color c = sr.color;
            c.a += 1 * Time.deltaTime;
            sr.color = c; 
            yield return new WaitForEndOfFrame();
        }
        breaking = false;
    }
}
