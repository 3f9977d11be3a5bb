/*
 * Starts a new game by deleting the save file, so the next load falls back to default data.
 */
using UnityEngine;

public class NewGameButton : MonoBehaviour
{
    public void NewGame()
    {
        SaveSystem.DeleteData();
    }

}
