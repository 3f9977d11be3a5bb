/*
 * Snapshots a GameStatus's jump and fall counts, play time, position, rotation, flag array and
 * progress into plain serializable fields.
 */
using UnityEngine;

[System.Serializable]
public class GameData
{
    public int jumps;
    public int falls;
    public float timePlayed;
    public float[] playerPosition = new float[3];
    public float playerRotation;
    public bool[] cInts = new bool[6];
    public int progress;

public GameData (GameStatus gameStatus)
    {
        jumps = gameStatus.jumps;
        falls = gameStatus.falls;
        timePlayed = gameStatus.timePlayed;
        // Copies the three position values into this object's own array instead of taking the
        // source array.
        for (int i = 0; i < 3; i++)
        {
            playerPosition[i] = gameStatus.playerPosition[i];
        }
        playerRotation = gameStatus.playerRotation;
        cInts = gameStatus.cInts;
        progress = gameStatus.progress;
    }
}
