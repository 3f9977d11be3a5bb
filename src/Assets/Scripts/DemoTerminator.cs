/*
 * Runs the end sequence. Start blackens the background and both result sprites, loads the save,
 * and shows the good sprite only when every entry of cInts is true, otherwise the bad one. It then
 * deletes the save data, destroys the GameStatus object and starts Terminator. Terminator
 * brightens the background, then the sprites, dims them all, and quits the application. Each step
 * is separated by a one-second pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DemoTerminator : MonoBehaviour
{

    SpriteRenderer spriteRenderer;
    [SerializeField] float fadeInSpeed;
    [SerializeField] float fadeOutSpeed;
    [SerializeField] SpriteRenderer goodSprite;
    [SerializeField] SpriteRenderer badSprite;
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // A Color built from three channels has alpha 1, so all three renderers start fully
        // visible and black.
        spriteRenderer.color = new Color(0, 0, 0);
        goodSprite.color = new Color(0, 0, 0);
        badSprite.color = new Color(0, 0, 0);
        // The GameStatus is passed to LoadData before it is destroyed below, so these two lines
        // must stay in this order.
        GameData data = SaveSystem.LoadData(FindObjectOfType<GameStatus>());
        bool allInted = true;
        // An empty cInts array leaves allInted true, which selects the good sprite.
        foreach(bool b in data.cInts)
        {
            if (!b)
                allInted = false;
        }
        if (allInted)
        {
            goodSprite.enabled = true;
            badSprite.enabled = false;
        }
        else
        {
            goodSprite.enabled = false;
            badSprite.enabled = true;
        }
        SaveSystem.DeleteData();
        Destroy(FindObjectOfType<GameStatus>().gameObject);
        Debug.Log("Deleting data");
        StartCoroutine(Terminator());
    }

    IEnumerator Terminator()
    {
        yield return new WaitForSeconds(1f);
        // All three channels start equal and change by the same amount each frame, so the colour
        // stays grey on its way to white. For example, a fadeInSpeed of 0.5 takes about 2 s. A
        // fadeInSpeed of zero never ends the loop.
        while(spriteRenderer.color.r < 1)
        {
            spriteRenderer.color = new Color(spriteRenderer.color.r + (fadeInSpeed * Time.deltaTime), spriteRenderer.color.b + (fadeInSpeed * Time.deltaTime), spriteRenderer.color.g + (fadeInSpeed * Time.deltaTime));
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(1);
        // Both sprites start at black and brighten equally, so they reach 1 on the same frame.
        while (goodSprite.color.r < 1 && badSprite.color.r < 1)
        {
            goodSprite.color = new Color(goodSprite.color.r + (fadeInSpeed * Time.deltaTime), goodSprite.color.b + (fadeInSpeed * Time.deltaTime), goodSprite.color.g + (fadeInSpeed * Time.deltaTime));
            badSprite.color = new Color(badSprite.color.r + (fadeInSpeed * Time.deltaTime), badSprite.color.b + (fadeInSpeed * Time.deltaTime), badSprite.color.g + (fadeInSpeed * Time.deltaTime));
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1);
        // Only the background's red channel ends this loop, while the sprites dim at fadeInSpeed
        // during it.
        while (spriteRenderer.color.r > 0)
        {
            spriteRenderer.color = new Color(spriteRenderer.color.r - (fadeOutSpeed * Time.deltaTime), spriteRenderer.color.b - (fadeOutSpeed * Time.deltaTime), spriteRenderer.color.g - (fadeOutSpeed * Time.deltaTime));
            goodSprite.color = new Color(goodSprite.color.r - (fadeInSpeed * Time.deltaTime), goodSprite.color.b - (fadeInSpeed * Time.deltaTime), goodSprite.color.g - (fadeInSpeed * Time.deltaTime));
            badSprite.color = new Color(badSprite.color.r - (fadeInSpeed * Time.deltaTime), badSprite.color.b - (fadeInSpeed * Time.deltaTime), badSprite.color.g - (fadeInSpeed * Time.deltaTime));
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1);
        // Application.Quit is ignored inside the Unity Editor, so the log line is the only visible
        // result there.
        Application.Quit();
        Debug.Log("Application was quit");
    }
}
