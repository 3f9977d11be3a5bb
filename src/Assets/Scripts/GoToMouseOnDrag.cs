using UnityEngine;

public class GoToMouseOnDrag : MonoBehaviour
{
    [SerializeField]
    private GameObject dragPoint;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnMouseDrag()
    {
        // Mouse z is the camera-to-object distance, so the converted point lands at the object's
        // depth instead of the camera plane.
        transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, transform.position.z - Camera.main.transform.position.z));
    }
}
