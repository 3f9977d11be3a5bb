/*
 * Drives menu selection from Input System callbacks. Vertical input moves selectedButton one step
 * through the buttons array. Select invokes that button's onClick. Every frame, Update places
 * selectImage leftAmount units to the left of the selected button. Movement only lands on
 * interactable neighbours, and the index is clamped to the top of the array before each use.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonSelector : MonoBehaviour
{
    [SerializeField] Button[] buttons;
    [SerializeField] Image selectImage;
    [SerializeField] float leftAmount = 100;
    /// <summary>
    /// Index into buttons. It is public, but Start overwrites it.
    /// </summary>
    public int selectedButton = 0;
    int numOfButtons;
    bool inputDown;

    // Start is called before the first frame update
    void Start()
    {
        numOfButtons = buttons.Length;
        // Start always begins on the second entry. With a single button, the next Update clamps
        // this to 0.
        selectedButton = 1;
    }

    public void OnControl(InputAction.CallbackContext value)
    {
        // Only the started phase is acted on, so one press moves one step and holding does not
        // repeat.
        if(value.started)
        {
            Vector2 vec = value.ReadValue<Vector2>();
            Debug.Log(vec.y);
            // Positive y calls ChangeButton(true), which increases the index, so up moves to the
            // next array entry.
            if (vec.y > 0)
            {
                ChangeButton(true);
            }
            else if (vec.y < 0)
            {
                ChangeButton(false);
            }
            
        }
    }

    public void OnSelect(InputAction.CallbackContext value)
    {
        Debug.Log("Select");
        if (value.started)
        {
            // Indexes the array directly. The clamp in ActivateButton keeps the index at or below
            // the last entry.
            buttons[selectedButton].onClick.Invoke();
            
        }
    }
    // Update is called once per frame
    void Update()
    {
        ActivateButton();
    }

    void ActivateButton()
    {
        // Clamps only at the top. For example, with 3 buttons an index of 5 becomes 2.
        if(selectedButton > numOfButtons - 1)
        {
            selectedButton = numOfButtons - 1;
            Debug.Log("Button outside array, setting it to " + selectedButton.ToString());
        }
        // Keeps the button's y and offsets only x, so the marker sits beside the selected button.
        selectImage.transform.position = new Vector2(buttons[selectedButton].transform.position.x - leftAmount, buttons[selectedButton].transform.position.y);
    }

    void ChangeButton(bool up)
    {
        if (up)
        {
            // A non-interactable neighbour stops movement rather than being skipped over.
            if (selectedButton < numOfButtons - 1 && buttons[selectedButton + 1].interactable)
            {
                selectedButton++;
                if (!inputDown)
                {
                    inputDown = true;
                    return;
                }
            }
        }
        else if (!up)
        {
            if (selectedButton > 0 && buttons[selectedButton - 1].interactable)
            {
                selectedButton--;
                return;
            }
        }
    }
}
