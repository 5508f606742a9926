// The start: dotnet run --project host -- [--data DIR]. Builds the scene, runs the player loop at
// 60 frames a second of simulated time and reads commands from standard input, one a line.
using System;
using System.IO;
using UnityEngine;

namespace DorteRia.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.CurrentDirectory, "data");
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--data") data = args[i + 1];
            Start(Path.GetFullPath(data));

            var commands = new HostCommands();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string output = commands.Execute(line.Trim());
                if (output == null) return 0;
                Console.Write(output);
                if (Application.QuitRequested) return 0;
            }
            commands.Quit();
            return 0;
        }

        /// <summary>Points the game at its save folder and the game server, then loads the start scene.</summary>
        public static void Start(string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            Application.persistentDataPath = dataFolder;
            InternetReachabilityVerifier.CheckUrl = BuildSet.ServerURL;
            GameScene.Load();
        }
    }
}
