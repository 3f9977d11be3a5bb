/*
 * Plays the configured note for noteLength through the scene's MusicManager each time a layer 8
 * collider enters this trigger.
 */
using UnityEngine;

public class NoteTrigger : MonoBehaviour
{
    [SerializeField]
    string note = "A";
    
    MusicManager music;
    [SerializeField]
    float noteLength;

    // Start is called before the first frame update
    void Start()
    {
        music = FindObjectOfType<MusicManager>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 8)
        {
            music.playNote(note, noteLength);
        }
    }
    

}
