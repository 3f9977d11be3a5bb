using UnityEngine;

public class IncreaseVolumeWithHeight : MonoBehaviour
{
    [SerializeField]
    private Launcher player;
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private float minHeight;
    [SerializeField]
    private float maxHeight;
   
    // Start is called before the first frame update
    void Start()
    {
        if (!player)
        {
            player = GameObject.FindObjectOfType<Launcher>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Maps height linearly. With minHeight 0 and maxHeight 100, y 25 gives 0.25. The two
        // heights must differ.
        audioSource.volume = (player.transform.position.y-minHeight) / (maxHeight-minHeight);
    }
}
