using UnityEngine;
using UnityEngine.UI;

public class ContinueButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Continue can only be clicked if a save file exists when the menu starts.
        if (SaveSystem.fileExists())
        {
            gameObject.GetComponent<Button>().interactable = true;
        }
        else
        {
            gameObject.GetComponent<Button>().interactable = false;
        }
    }
}
