/*
 * Plays one of six inspector-assigned clips, chosen by a note name, through this object's
 * AudioSource, and records each played clip in a queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    [SerializeField]
    AudioClip[] notes = new AudioClip[6];
    struct Note
    {
        public AudioClip noteClip;
        public float clipLength;
        public Note(AudioClip c, float l)
        {
            noteClip = c;
            clipLength = l;
        }
    }
    AudioSource audioSource;

    Queue note_queue = new Queue();
    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Names must match exactly, including case: A, Bb, C#, C, D and G pick clips 0 to 5. Any other
    /// name falls back to clip 0 with length 0.
    /// </summary>
    public void playNote(string n, float l)
    {
        Debug.Log("Playing note");
        Note currentNote = new Note(notes[0], 0);
        if (n == "A")
        {
            currentNote = new Note(notes[0], l);
        }
        else if (n == "Bb")
        {
            currentNote = new Note(notes[1], l);
        }
        else if (n == "C#")
        {
            currentNote = new Note(notes[2], l);
        }
        else if (n == "C")
        {
            currentNote = new Note(notes[3], l);
        }
        else if (n == "D")
        {
            currentNote = new Note(notes[4], l);
        }
        else if (n == "G")
        {
            currentNote = new Note(notes[5], l);
        }

        // The length l is stored in the Note but takes no part in playback; only the clip is
        // played and queued.
        audioSource.PlayOneShot(currentNote.noteClip);

        note_queue.Enqueue(currentNote.noteClip);
    }
}
