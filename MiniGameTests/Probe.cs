using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class Probe : GameTest
    {
        [Fact]
        public void Boot()
        {
            Engine.ResourcesFolder = "/work/main/002_DemoProject/Resources";
            var root = new GameObject("GameManager");
            var unitManager = new GameObject("UnitManager");
            unitManager.transform.SetParent(root.transform, false);
            foreach (string name in new[] { "Biology", "Decorate", "Achievement" })
                new GameObject(name).transform.SetParent(unitManager.transform, false);
            foreach (string name in new[] { "Room", "Collider2D", "ActionManager" })
                new GameObject(name).transform.SetParent(root.transform, false);
            var gm = root.AddComponent<RoomUnit.GameManager>();
            int n = 0;
            while (gm.UnitManager == null && n < 2000) { Engine.Frame(); n++; }
            System.Console.WriteLine("FRAMES " + n);
            Assert.NotNull(gm.UnitManager);
        }
    }
}
