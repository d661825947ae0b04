using System;
using System.Globalization;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// Does what the engine player does with the first scene: builds the objects it holds, adds the
    /// GameManager script and runs frames, printing the engine's log. The stand-in game server runs
    /// in the same process on 127.0.0.1.
    /// Usage: dotnet run --project Start [seconds, default 10; 0 runs until stopped]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;

            var server = new GameServer.StandInServer();
            server.Start(0);
            Environment.SetEnvironmentVariable("GAME_SERVER_HOST", "127.0.0.1");
            Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());

            Engine.Reset();
            BuildScene();
            for (float t = 0; seconds <= 0 || t < seconds; t += 1f / 30f)
            {
                Engine.Frame(1f / 30f);
                System.Threading.Thread.Sleep(33);
            }
            server.Stop();
        }

        /// <summary>The first scene: the nodes the scripts look up by name, then GameManager.</summary>
        public static GameObject BuildScene()
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            var root = new GameObject("GameManager");
            var unitManager = new GameObject("UnitManager");
            unitManager.transform.SetParent(root.transform, false);
            foreach (string name in new[] { "Biology", "Decorate", "Achievement" })
            {
                new GameObject(name).transform.SetParent(unitManager.transform, false);
            }
            foreach (string name in new[] { "Room", "Collider2D", "ActionManager" })
            {
                new GameObject(name).transform.SetParent(root.transform, false);
            }
            root.AddComponent<RoomUnit.GameManager>();
            return root;
        }
    }
}
