using UnityEngine;
using UnityEngine.UI;

public class QuitButton : MonoBehaviour
{
    SceneLoader sceneLoader;
    // Start is called before the first frame update
    void Start()
    {
        sceneLoader = FindObjectOfType<SceneLoader>();
    }

    public void Quit()
    {
        sceneLoader.LoadSelect();
    }
}
