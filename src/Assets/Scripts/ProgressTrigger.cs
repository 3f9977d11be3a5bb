/*
 * Reports its progress value to GameStatus the first time a collider tagged player enters, then
 * ignores later entries.
 */
using UnityEngine;

public class ProgressTrigger : MonoBehaviour
{
    [SerializeField]
    int progress;

    GameStatus gameStatus;
    /// <summary>
    /// Starts false and is never cleared, so each trigger fires once.
    /// </summary>
    bool triggered;
    // Start is called before the first frame update
    void Start()
    {
        gameStatus = FindObjectOfType<GameStatus>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if((collision.tag == "player") && (!triggered))
        {
            gameStatus.SetProgress(progress);
            triggered = true;
        }

    }
}
