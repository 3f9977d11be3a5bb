/*
 * Switches a lamp on or off by setting its child Light2D intensity and swapping the sprite.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class PoweredLight : MonoBehaviour
{
    Light2D light;
    [SerializeField]
    Sprite[] lamps = new Sprite[2];
    [SerializeField]
    AnimationCurve pulseCurve;
    float pulseValue = 1;
    float rand;
    bool flickering;
    SpriteRenderer sr;
    AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        light = GetComponentInChildren<Light2D>();
        sr = GetComponent<SpriteRenderer>();
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Powering on uses the given intensity and lamps[0]; powering off forces intensity to 0 and
    /// shows lamps[1], so the array needs both entries.
    /// </summary>
    public void PowerLight(bool p, float intensity)
    {
        if (p)
        {
            Debug.Log("Shuttong on lamp");
            light.intensity = intensity;
            sr.sprite = lamps[0];
        }
        else
        {
            Debug.Log("Shuttong off lamp");
            light.intensity = 0;
            sr.sprite = lamps[1];
        }
    }
}
