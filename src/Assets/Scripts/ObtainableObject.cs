/*
 * Lets a layer 8 collider pick up an item. Entering the trigger shows the prompt canvas and
 * leaving hides it. An input press while the prompt is shown adds itemID to the InventoryManager,
 * plays the sound and animation, then destroys the object once the clip ends. The canvas enabled
 * flag doubles as the in-range state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class ObtainableObject : MonoBehaviour
{
    [SerializeField] SpriteRenderer itemSprite;
    [SerializeField] Canvas ObtainUI;
    BoxCollider2D ObtainBox;
    [SerializeField] int itemID;
    InventoryManager invMan;
    AudioSource aS;
    Animation anim;

    private void Start()
    {
        ObtainBox = GetComponent<BoxCollider2D>();
        invMan = FindObjectOfType<InventoryManager>();
        aS = GetComponent<AudioSource>();
        anim = GetComponent<Animation>();
        ObtainUI.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.layer == 8)
        {
            ObtainUI.enabled = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.layer == 8)
        {
            ObtainUI.enabled = false;
        }
    }

    public void Obtain(InputAction.CallbackContext value)
    {
        if (value.started)
        {
            if (ObtainUI.enabled == true)
            {
                StartCoroutine(Obtain());
            }
        }
    }

    IEnumerator Obtain()
    {
        invMan.AddItem(itemID);
        // Hiding the prompt at once stops a second press from adding the item again during the
        // wait.
        ObtainUI.enabled = false;
        Debug.Log(gameObject + " obtained");
        aS.Play();
        anim.Play();
        yield return new WaitForSeconds(aS.clip.length);
        Destroy(gameObject);
    }
}
