/*
 * Drives an aim-and-power control each frame. Horizontal input rotates this object, and the
 * attached Slider's value sweeps back and forth between its limits. Fire1 flags the scene's
 * Launcher as launching and resets the rotation and the max marker. Update runs Rotate, Oscillate
 * and then Fire, so a fire press undoes that frame's turn.
 */
using UnityEngine;
using UnityEngine.UI;
public class LaunchSlider : MonoBehaviour
{
    [SerializeField]
    private GameObject player;
    [SerializeField]
    private GameObject maxSpot;
    public float maxHitValue = 0.5f;
    [SerializeField]
    private float rotateSpeed;
    private float sliderSpeed = 1;
    private bool oscillating = true;
    private bool direction = true;
    // Start is called before the first frame update
    void Start()
    {
        transform.rotation = Quaternion.Euler(0, 0, 0);
        oscillating = true;
        maxHitValue = 1;
        // The marker sits maxHitValue times 80 units up in local space; with maxHitValue set to 1,
        // that is 80.
        maxSpot.transform.localPosition = new Vector2(0, maxHitValue * 80);
    }

    // Update is called once per frame
    void Update()
    {
        Rotate();
        Oscillate();
        Fire();
    }


    private void Rotate()
    {
        transform.Rotate(0, 0, -Input.GetAxis("Horizontal") * rotateSpeed * Time.deltaTime, Space.Self);
    }

    private void Fire()
    {
        // GetAxis must return exactly 1, so a partly pressed analog input does not fire.
        if (Input.GetAxis("Fire1")==1)
        {
            FindObjectOfType<Launcher>().launching = true;
            ChangeMaxSpot();
        }
    }

    private void ChangeMaxSpot()
    {
        transform.rotation = Quaternion.Euler(0, 0, 0);
        maxHitValue = 1;
        maxSpot.transform.localPosition = new Vector2(0, maxHitValue * 80);
    }
    private void Oscillate()
    {
        Slider slider = GetComponent<Slider>();
        if (oscillating)
        {
            if (direction)
            {
                if(slider.value < slider.maxValue)
                {
                    // At sliderSpeed 1 the value moves one unit per second, so a slider from 0 to
                    // 1 takes one second each way.
                    slider.value = slider.value + (sliderSpeed * Time.deltaTime);
                }
                else
                {
                    direction = false;
                }
            }
            // This second check is not an else, so on the frame the max is reached the direction
            // flips and the value already starts back down.
            if (!direction)
            {
                if (slider.value > slider.minValue)
                {
                    slider.value = slider.value - (sliderSpeed * Time.deltaTime);
                }
                else
                {
                    direction = true;
                }
            }
        }
    }
}
