using UnityEngine;

/// <summary>
/// Holds an audio source and a wind clip that are assigned in the Inspector.
/// </summary>
public class AudioManager : MonoBehaviour
{
    [SerializeField] AudioSource audioSource;
    [SerializeField] AudioClip windClip;
    
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
