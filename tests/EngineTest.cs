using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//Each test starts the engine stand-in afresh, with saves in a folder of its own.
public abstract class EngineTest : IDisposable
{
    /// <summary>
    /// Each test gets a fresh temp folder, and Dispose deletes it, so no save file carries over to
    /// the next test.
    /// </summary>
    protected readonly string saveFolder = Directory.CreateTempSubdirectory("climb").FullName;
    protected string SaveFile => Path.Combine(saveFolder, "GameData.txt");

    protected EngineTest()
    {
        // Reset comes first, and the save path is pointed at this test's folder after it.
        Host.Reset();
        Application.persistentDataPath = saveFolder;
    }

    public void Dispose() => Directory.Delete(saveFolder, true);

    //The Game scene as examples/Play builds it, past the player's first grab attempt.
    protected static Launcher StartGame()
    {
        Build("Game");
        Host.Run(.3f);
        return Object.FindObjectOfType<Launcher>();
    }

    /// <summary>
    /// Every scene the game loads by itself is built as it loads. Without this, scene changes from
    /// the menus would give empty scenes.
    /// </summary>
    protected static void LoadScenesAsPlayDoes() => UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
    protected static InputAction.CallbackContext Press(object value) => new InputAction.CallbackContext(true, value);
    /// <summary>
    /// Throws if no GameObject has the name, which fails the test at the lookup.
    /// </summary>
    protected static GameObject Find(string name) => Object.FindObjectsOfType<GameObject>().First(g => g.name == name);

    protected static GameObject Zone(string name, float x, float y = 0, float size = 1)
    {
        var zone = Make(name, x, y);
        Box(zone, size, size).isTrigger = true;
        return zone;
    }

    //A body on the player's layer, tagged as the player.
    protected static GameObject Mover(string name, float x, float y = 0, int layer = 8)
    {
        var body = Make(name, x, y);
        Box(body, 1, 1, layer);
        body.AddComponent<Rigidbody2D>();
        body.tag = "player";
        return body;
    }
}
