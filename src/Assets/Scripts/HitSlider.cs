/*
 * Aims and times a launch. While aiming, the horizontal axis rotates this object. The first Fire1
 * press starts a slider that fills to its maximum and then drains back. A second press, or the
 * slider running down while the Launcher is idle, resets the slider and flags, and StartAiming
 * arms aiming again afterward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class HitSlider : MonoBehaviour
{
    [SerializeField]
    private GameObject player;
    private Launcher playerLauncher;
    [SerializeField]
    private GameObject maxSpot;
    public float maxHitValue = 1;
    [SerializeField]
    private float rotateSpeed;
    [SerializeField]
    private Vector2 aimConstraints;
    private Slider hitSlider;
    private float sliderSpeed = 2;
    private bool direction = true;
    public bool aiming =true;
    public bool startingLaunch;
    // Start is called before the first frame update
    void Start()
    {
        playerLauncher = player.GetComponent<Launcher>();
        hitSlider = FindObjectOfType<Slider>();
        hitSlider.value = 0;
        transform.rotation = Quaternion.Euler(0, 0, 0);
        // The marker sits maxHitValue × 80 above this object, which is (0, 80) at the default
        // value of 1.
        maxSpot.transform.localPosition = new Vector2(0, maxHitValue * 80);
    }

    // Update is called once per frame
    void Update()
    {
        Rotate();
        Fire();
    }


    private void Rotate()
    {
        if (aiming)
        {
            // Full axis input turns by rotateSpeed degrees per second, and the input is negated,
            // so pushing right turns clockwise.
            transform.Rotate(0, 0, -Input.GetAxis("Horizontal") * rotateSpeed * Time.deltaTime, Space.Self);
        }
    }

    private void Fire()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            if (aiming)
            {
                StartCoroutine(Hit());
                aiming = false;
                startingLaunch = true; // checks if the user has actually gotten their hit slider up and not better not queue launches 
            }
            else
            {
                // Hit is the only coroutine started here, and stopping it keeps the fill-and-drain
                // loop from moving the slider after the reset.
                StopAllCoroutines();
                Jump();
            }
            

        }
    }

    private IEnumerator Hit()
    {
        Debug.Log("Starting Hit");
        // At a sliderSpeed of 2, a slider from 0 to 1 fills in about half a second and drains in
        // another half second.
        while (hitSlider.value < hitSlider.maxValue)
        {
            hitSlider.value = hitSlider.value + (sliderSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        while(hitSlider.value > hitSlider.minValue)
        {
            hitSlider.value = hitSlider.value - (sliderSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        if(playerLauncher.launching == false)
        {
            Jump();
        }
    }

    public void StartAiming()
    {
        // Aiming is armed again only when idle: not already aiming, no press pending and the
        // Launcher not launching.
        if (!aiming && !startingLaunch && !playerLauncher.launching)
        {
            Debug.Log("Starting aiming");
            aiming = true;
        }
    }

    public void Jump()
    {
        startingLaunch = false;
        aiming = false;
        hitSlider.value = 0;
    }

    //limit the aim of the slider to a max value

    private void ChangeMaxSpot()
    {
        
        transform.rotation = Quaternion.Euler(0, 0, 0);
        maxHitValue = 1;
        maxSpot.transform.localPosition = new Vector2(0, maxHitValue * 80);
    }
}
