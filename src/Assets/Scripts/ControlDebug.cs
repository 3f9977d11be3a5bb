/*
 * Shows live input on screen. Awake finds the Launcher. Every frame, Update reads the Launcher's
 * raw input fields and tints each of five images bright or faint, so held inputs stand out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlDebug : MonoBehaviour
{
    Launcher player;
    [SerializeField] Image z;
    [SerializeField] Image x;
    [SerializeField] Image c;
    [SerializeField] Image left;
    [SerializeField] Image right;
    /// <summary>
    /// The two colours differ only in alpha, 0.25 versus 0.75.
    /// </summary>
    Color offColor = new Color(1, 1, 1, .25f);
    Color onColor = new Color(1f, 1f, 1, .75f);
    private void Awake()
    {
        player = FindObjectOfType<Launcher>();
    }

    private void Update()
    {
        // The z image mirrors rawJump, x mirrors rawGrab and c mirrors rawUngrab.
        if (player.rawJump)
        {
            z.color = onColor;
        }
        else
        {
            z.color = offColor;
        }
        if (player.rawGrab)
        {
            x.color = onColor;
        }
        else
        {
            x.color = offColor;
        }
        if (player.rawUngrab)
        {
            c.color = onColor;
        }
        else
        {
            c.color = offColor;
        }

        // The sign picks the side: positive lights right, negative lights left, and zero leaves
        // both faint.
        if (player.rawInputMovement > 0)
        {
            right.color = onColor;
        }
        else
        {
            right.color = offColor;
        }
        if (player.rawInputMovement < 0)
        {
            left.color = onColor;
        }
        else
        {
            left.color = offColor;
        }
    }
}
