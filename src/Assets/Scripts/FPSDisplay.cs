using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class FPSDisplay : MonoBehaviour
{
    TextMeshProUGUI text;
    float fps;
    // Start is called before the first frame update
    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        StartCoroutine(MeasureFPS());
    }

    /// <summary>
    /// The text refreshes every 0.05 seconds, while fps is recomputed each frame from that frame's
    /// delta. A 0.02 second frame shows 50.
    /// </summary>
    IEnumerator MeasureFPS()
    {
        while(true)
        {
            text.text = fps.ToString();
            yield return new WaitForSeconds(.05f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        fps = Mathf.RoundToInt(1 / Time.deltaTime);
    }
}
