/*
 * Keeps the game's stats on one object that survives scene loads: jumps, falls, seconds played,
 * saved player pose, the cInts flags and the highest progress. Start removes duplicates,
 * optionally loads, starts a one-second play clock and switches hints to keyboard. Jumps, falls
 * and quitting each trigger Save through SaveSystem. Load copies the returned GameData back,
 * places the launcher and tells every Carrier in the scene to refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameStatus : MonoBehaviour
{
    [SerializeField]
    private Launcher launcher;
    public int jumps;
    public int falls;
    public float timePlayed;
    public float[] playerPosition = new float[3];
    public float playerRotation;
    [Header("DEBUG ONLY")]
    [SerializeField]
    private bool loadOnStart;
    public bool[] cInts = new bool[6];
    public int progress;
    private int hintType;
    // Start is called before the first frame update
    void Start()
    {
        SetUpSingleton();
        if (loadOnStart)
        Load();
        StartCoroutine(AddTime());
        SetHintType(0);
    }

    public void SetPlayerPos(Transform playerTransform)
    {
        playerPosition[0] = playerTransform.position.x;
        playerPosition[1] = playerTransform.position.y;
        playerPosition[2] = playerTransform.position.z;
        playerRotation =playerTransform.eulerAngles.z;
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    public void AddJump()
    {
        jumps += 1;
        Save();
    }

    public void AddFall()
    {
        falls += 1;
        Save();
    }

    public IEnumerator AddTime()
    {
        // The wait uses real time, so the clock keeps counting while the time scale is zero. Each
        // pass starts the next one, so a single counter runs for the object's lifetime.
        yield return new WaitForSecondsRealtime(1);
        timePlayed += 1;
        StartCoroutine(AddTime());
    }

    public void cInted(int c)
    {
        cInts[c] = true;
    }

    public bool GetCInted(int c)
    {
        Debug.Log("cInted = " + cInts[c].ToString());
        return cInts[c];
    }

    public void Save()
    {
        SaveSystem.SaveData(this);
        PlayerPrefs.Save();
    }

    public void Load()
    {
        GameData data = SaveSystem.LoadData(this);

        jumps = data.jumps;
        falls = data.falls;
        timePlayed = data.timePlayed;
        Debug.Log("Time played = " + timePlayed.ToString());
        for (int i = 0; i < 3; i++)
        {
            playerPosition[i] = data.playerPosition[i];
        }
        playerRotation = data.playerRotation;

        launcher.SetPlayerPos(playerPosition,playerRotation);

        // The array from data is assigned by reference. The Carrier loop below runs after this
        // line so that it reads the loaded flags.
        cInts = data.cInts;

        foreach(Carrier c in Object.FindObjectsOfType<Carrier>())
        {
            c.SetInted();
        }

        progress = data.progress;
    }

    private void SetUpSingleton()
    {
        // If another instance already exists, this newer one destroys itself and only the first
        // keeps counting and saving.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
    }
    
    public void SetProgress(int p)
    {
        // Progress only rises: calling SetProgress(2) when progress is 5 leaves it at 5.
        if (p > progress)
        {
            progress = p;
        }
    }


    public void SetHintType(int type)
    {
        // The type is stored so that GetHintType can report it, and it is pushed at once to every
        // Hint currently in the scene.
        hintType = type;
        Hint[] hints = Object.FindObjectsOfType<Hint>() ;
        foreach (Hint h in hints)
        {
            h.SetHintImages(hintType);
        }
        Debug.Log("Hint Types Set");
    }

    public int GetHintType()
    {
        return (hintType);
    }
}
