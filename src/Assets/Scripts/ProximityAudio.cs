/*
 * Sets this AudioSource's volume every frame from the Launcher's distance to the nearest point on
 * this collider, shaped by audioCurve and scaled by maxVolume.
 */
using UnityEngine;

public class ProximityAudio : MonoBehaviour
{
    [SerializeField]
    float distance;
    [SerializeField]
    float maxVolume;
    [SerializeField]
    AnimationCurve audioCurve;
    Launcher launcher;
    Collider2D collider;
    AudioSource audioSource;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        launcher = FindObjectOfType<Launcher>();
        collider = GetComponent<Collider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        float objDistance = Vector2.Distance(launcher.transform.position, collider.ClosestPoint(launcher.transform.position) );
        // The curve input is 1 at the collider and 0 at distance, and it goes negative beyond
        // that. For example, distance 10 and 4 units away gives 0.6.
        audioSource.volume = audioCurve.Evaluate((-objDistance + distance) / distance) * maxVolume;
    }
}
