/*
 * Stores game state as JSON in GameData.txt under Application.persistentDataPath. SaveData
 * overwrites the file with a new GameData built from the status. LoadData parses the file back, or
 * returns a fresh GameData from the given status when the file is missing. DeleteData removes the
 * file, so the next load takes that default path.
 */
using System.IO;
using UnityEngine;

public static class SaveSystem
{

    public static void SaveData(GameStatus gameStatus)
    {
        string path = Application.persistentDataPath + "/GameData.txt";
        // FileMode.Create truncates an existing file, so each save replaces the whole previous
        // one.
        FileStream stream = new FileStream(path, FileMode.Create);

        GameData data = new GameData(gameStatus);

        using (StreamWriter writer = new StreamWriter(stream))
        {
            writer.Write(JsonUtility.ToJson(data));
        }
        stream.Close();
    }

    public static GameData LoadData(GameStatus gameStatus)
    {

        Debug.Log("Starting Data Load");

        string path = Application.persistentDataPath + "/GameData.txt";
        Debug.Log("Loading 1/6");
        if (File.Exists(path))
        {
            Debug.Log("Loading 2/6");
            Debug.Log("Loading 3/6");
            FileStream stream = new FileStream(path, FileMode.Open);
            if (!stream.CanRead)
            {
                Debug.Log("No File Stream");
            }
            Debug.Log("Loading 4/6");
            GameData data;
            using (StreamReader reader = new StreamReader(stream))
            {
                data = JsonUtility.FromJson<GameData>(reader.ReadToEnd());
            }
            Debug.Log("Loading 5/6");
            stream.Close();
            Debug.Log("Saving (6/6)");
            Debug.Log("Game Loaded");
            return data;
        }
        else
        {
            Debug.LogError("Save file not found in " + path + ". Resetting Save Data");
            return new GameData(gameStatus);
        }

   
    }

    public static void DeleteData()
    {
        // File.Delete does nothing when the file does not exist, so a new game works before any
        // save.
        File.Delete(Application.persistentDataPath + "/GameData.txt");
        Debug.Log("File Deleted");
    }

    public static bool fileExists()
    {
        string path = Application.persistentDataPath + "/GameData.txt";
        if (File.Exists(path))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
