using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//Each test starts the engine stand-in afresh, with saves in a folder of its own.
public abstract class EngineTest : IDisposable
{
    protected readonly string saveFolder = Directory.CreateTempSubdirectory("climb").FullName;

    protected EngineTest()
    {
        Host.Reset();
        Application.persistentDataPath = saveFolder;
    }

    public void Dispose() => Directory.Delete(saveFolder, true);
}
