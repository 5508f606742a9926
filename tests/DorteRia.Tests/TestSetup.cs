using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorteRia.Tests
{
    /// <summary>Gives each test its own empty data folder and a fresh engine.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataFolder;

        protected GameTest()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "dorteria-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            EngineHost.Reset();
            Application.persistentDataPath = DataFolder;
        }

        public virtual void Dispose()
        {
            EngineHost.Reset();
            try { Directory.Delete(DataFolder, true); } catch (IOException) { }
        }
    }
}
