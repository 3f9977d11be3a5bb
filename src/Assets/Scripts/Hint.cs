/*
 * Shows one of two sets of hint images: type 0 enables the keyboard images and hides the gamepad
 * ones, and any other value does the reverse. GameStatus.SetHintType calls this on every Hint it
 * finds.
 */
using UnityEngine;
using UnityEngine.UI;
public class Hint : MonoBehaviour
{
    [SerializeField]
    private Image[] keyboardHintImage;
    [SerializeField]
    private Image[] gamepadHintImage;

    public void SetHintImages(int t)
    {
        if(t == 0)
        {
            foreach (Image i in keyboardHintImage)
            {
                i.enabled = true;
            }
            foreach (Image i in gamepadHintImage)
            {
                i.enabled = false;
            }
        }
        else
        {
            foreach (Image i in keyboardHintImage)
            {
                i.enabled = false;
            }
            foreach (Image i in gamepadHintImage)
            {
                i.enabled = true;
            }
        }
    }
}
