/*
 * Mirrors the Inverse setting in PlayerPrefs on a UI toggle. Start sets the toggle from the stored
 * value, and setInverse writes the toggle's state back as 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;
public class InverseToggle : MonoBehaviour
{
    Toggle inverseToggle;
    // Start is called before the first frame update
    void Start()
    {
        inverseToggle = GetComponent<Toggle>();
        // A missing key reads as 0, so the toggle starts off until a value is saved.
        if (PlayerPrefs.GetInt("Inverse") == 1)
        {
            inverseToggle.isOn = true;
        }else
        {
            inverseToggle.isOn = false;
        }
    }
    public void setInverse()
    {
        if (inverseToggle.isOn)
        {
            PlayerPrefs.SetInt("Inverse", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Inverse", 0);
        }
    }
}
