/*
 * Keeps a volume slider in step with the saved volume preference and applies slider changes to an
 * audio mixer parameter.
 */
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine;

public class SetVolume : MonoBehaviour
{
    [SerializeField]
    public AudioMixer mixer;
    Slider volumeSlider;

    private void Awake()
    {
        volumeSlider = GetComponent<Slider>();
        volumeSlider.value = PlayerPrefs.GetFloat("volume", 1f);
    }

    public void SetLevel(float sliderValue)
    {
        // Converts the linear slider value to decibels: 1 gives 0 dB, 0.5 about -6 dB and 0.1
        // gives -20 dB.
        mixer.SetFloat("AudioVol", Mathf.Log10(sliderValue) * 20);
        PlayerPrefs.SetFloat("volume", volumeSlider.value);
        Debug.Log("volume is " + PlayerPrefs.GetFloat("volume"));
    }
    public void SetSlider()
    {
        volumeSlider.value = PlayerPrefs.GetFloat("volume", 1f);
        Debug.Log("volume is " + PlayerPrefs.GetFloat("volume", 1f));
    }
}
