using UnityEngine;
using UnityEngine.UI;

public class SetSlider : MonoBehaviour
{
    // Awake occurs before Start, this way we know the scene will have a slider.
    private void Awake()
    {
        Debug.Log("setting slider to " + PlayerPrefs.GetFloat("volume", 1f));
        // Defaults to full volume, 1, when nothing has been saved.
        GetComponent<Slider>().value = PlayerPrefs.GetFloat("volume", 1f);
    }
}
