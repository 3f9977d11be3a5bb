/*
 * One second after the object starts, in scaled time, fades the assigned text's colour toward
 * black over two seconds and leaves its alpha unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
public class InstantFadeOut : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI FadeText;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(FadeOut());
    }
    private IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(1);
        FadeText.CrossFadeColor(Color.black, 2,false,false);
    }
}
