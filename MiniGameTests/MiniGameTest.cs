using System;
using System.IO;
using System.Runtime.CompilerServices;
using BRARILIO;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Tests
{
    /// <summary>What the mini-game tests share: the scene objects the forms hide, form prefabs and presses.</summary>
    public abstract class MiniGameTest : GameTest
    {
        /// <summary>The first scene's GameManager, run until the room has loaded and its listeners are on.</summary>
        protected static RoomUnit.GameManager Room()
        {
            var root = new GameObject("GameManager");
            var units = Child(root, "UnitManager");
            foreach (string name in new[] { "Biology", "Decorate", "Achievement" }) Child(units, name);
            foreach (string name in new[] { "Room", "Collider2D", "ActionManager" }) Child(root, name);
            var gameManager = root.AddComponent<RoomUnit.GameManager>();
            if (!Until(() => gameManager.UnitManager != null)) throw new InvalidOperationException("the room did not load");
            return gameManager;
        }

        /// <summary>The room and the fixed forms that full-screen panels hide while they play.</summary>
        protected static void RoomAndFixedForms()
        {
            var gameManager = GameObject.Find("GameManager") ?? new GameObject("GameManager");
            foreach (string name in new[] { "Room", "Collider2D", "UnitManager" })
            {
                if (gameManager.transform.Find(name) == null) Child(gameManager, name);
            }
            var canvas = new GameObject("Canvas(Clone)");
            var fixedNode = Child(canvas, "Fixed");
            Child(fixedNode, "FixedForm(Clone)");
            Child(fixedNode, "Menu Panel(Clone)");
        }

        /// <summary>A form prefab at "UIPrefab/name"; returns its script.</summary>
        protected static T Form<T>(string name) where T : Component
        {
            return Prefab("UIPrefab/" + name, name, typeof(T)).GetComponent<T>();
        }

        protected static T Live<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        protected static T Part<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name, typeof(T)).GetComponent<T>();
        }

        protected static void Down(GameObject go) => ExecuteEvents.Execute(go, new PointerEventData(), ExecuteEvents.pointerDownHandler);

        protected static void Up(GameObject go) => ExecuteEvents.Execute(go, new PointerEventData(), ExecuteEvents.pointerUpHandler);

        /// <summary>A tap held for one frame.</summary>
        protected static void Tap(GameObject go)
        {
            Down(go);
            Engine.Frame();
            Up(go);
            Engine.Frame();
        }

        /// <summary>Runs frames until the condition holds (at most max frames); returns whether it did.</summary>
        protected static bool Until(Func<bool> condition, int max = 1000, float dt = 1f / 30f)
        {
            for (int i = 0; i < max && !condition(); i++)
            {
                Engine.Frame(dt);
            }
            return condition();
        }
    }
}
