/*
 * Boots the first scene through Start.Program.BuildScene and checks the load-then-menu sequence.
 * The constructor subscribes to Unity's log so every error or exception raised during the boot is
 * collected, and Dispose unsubscribes before base cleanup. The test registers the unit prefabs and
 * forms the boot reaches and counts LoadingSchedule messages. It pumps frames until GameManager's
 * private isLoadFinish is set, then presses Start and checks the game state and the Fixed forms.
 * Private flags are read through reflection by Field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using BRARILIO;
using DemoProject;
using DragonBones;
using RoomUnit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start: the first scene as Start.Program builds it, with the unit objects the boot reaches and
    /// the forms it opens registered as their prefabs would hold them.
    /// </summary>
    public class BootTests : GameTest
    {
        /// <summary>
        /// Logged errors and exceptions; they are joined into the load assertion's message and must
        /// be empty at the end.
        /// </summary>
        private readonly List<string> errors = new List<string>();

        public BootTests()
        {
            Application.logMessageReceived += OnLog;
        }

        public override void Dispose()
        {
            // Application.logMessageReceived is static, so without this the handler would keep
            // collecting other tests' logs into this instance.
            Application.logMessageReceived -= OnLog;
            base.Dispose();
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception) errors.Add(condition + " " + stackTrace);
        }

        /// <summary>
        /// Reads a private instance field as bool: a missing name fails with a null reference and a
        /// non-bool field fails the cast.
        /// </summary>
        private static bool Field(GameManager gm, string name) =>
            (bool)typeof(GameManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gm);

        private static GameObject Form(string path) => GameObject.Find("Canvas(Clone)/" + path + "(Clone)");

        [Fact]
        public void GameManagerLoadsTheRoomThenTheMenuStartsTheGame()
        {
            // With this key set, pressing Start leads to IsTutorial being false, as asserted after
            // the press.
            PlayerPrefs.SetString("Tutorial_2", "1");
            RegisterReachedUnits();
            RegisterForms();
            int schedules = 0;
            MessageCenter.AddMsgListener("LoadingSchedule", p => schedules++);

            GameManager gm = Start.Program.BuildScene().GetComponent<GameManager>();
            Slider bar = Form("Normal/LoadInterface").GetComponent<LoadInterface>().schedule;
            // Up to 1000 frames. If loading never finishes, the assertion after the loop fails
            // with the collected errors as its message.
            for (int i = 0; i < 1000 && !Field(gm, "isLoadFinish"); i++)
            {
                Engine.Frame();
            }

            Assert.True(Field(gm, "isLoadFinish"), string.Join("\n", errors));
            // The slider value must equal the number of LoadingSchedule messages, so each message
            // moves the bar by one.
            Assert.True(schedules > 0 && bar.value == schedules);
            Assert.Null(Form("Normal/LoadInterface"));
            var intro = Form("Normal/OpenAnimationPanel").GetComponent<OpenAnimationPanel>();
            var calendar = gm.UnitManager.GetUnitComponents<CalendaryUnit>();
            // Sprite names come from Sprites("m", 10), so "m0" and "m5" mean the calendar picked
            // numbers[0] and numbers[5].
            Assert.Equal(("m0", "m5", 1), (calendar.firstNumber.sprite.name, calendar.secondNumber.sprite.name, Season.season));
            Assert.False(Field(gm, "isPanel"));

            intro.JumpMenu();
            GameObject start = Form("Normal/MainMenuPanel").transform.Find("Btn_Start").gameObject;
            Assert.False(gm.IsBegin);
            // Only pointer up is sent to Btn_Start; that alone must start the game and open the
            // Fixed forms.
            ExecuteEvents.Execute(start, new PointerEventData(), ExecuteEvents.pointerUpHandler);
            Engine.Frame();

            Assert.True(gm.IsBegin && !gm.IsTutorial && Field(gm, "isPanel"));
            Assert.Null(Form("Normal/MainMenuPanel"));
            Assert.NotNull(Form("Fixed/FixedForm"));
            Assert.NotNull(Form("Fixed/Menu Panel"));
            Assert.True(gm.UnitManager.GetUnitComponents<RoleUnit>().gameObject.activeSelf);
            Assert.Empty(errors);
        }

        private static Sprite[] Sprites(string prefix, int count)
        {
            // Each sprite is named prefix plus index, so Sprites("ad", 6) gives ad0 to ad5.
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                sprites[i] = new Sprite { name = prefix + i };
            }
            return sprites;
        }

        /// <summary>What LoadSceneFinish reaches: "season" (Season and the room objects it tints, then the role
        /// through "roleSeason"), "CalendaryUnit", and the role "showRole" shows.</summary>
        private static void RegisterReachedUnits()
        {
            GameObject role = Prefab("ScenePrefab/Biology/RoleUnit", "RoleUnit", typeof(RoleUnit));
            role.GetComponent<RoleUnit>().dragonBoneData = new UnityDragonBonesData { dataName = "Player" };
            Prefab("ScenePrefab/Biology/Hand", "Hand", typeof(UnityArmatureComponent));
            Prefab("ScenePrefab/Biology/邮筒修正", "邮筒修正", typeof(SpriteRenderer));
            Prefab("ScenePrefab/Biology/haqi", "haqi", typeof(ParticleSystem));

            Prefab("ScenePrefab/Decorate/Season", "Season", typeof(Season));
            GameObject calendar = Prefab("ScenePrefab/Decorate/CalendaryUnit", "CalendaryUnit", typeof(CalendaryUnit));
            var calendary = calendar.GetComponent<CalendaryUnit>();
            calendary.firstNumber = Child(calendar, "first", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            calendary.secondNumber = Child(calendar, "second", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            calendary.numbers = Sprites("m", 10);

            GameObject background = Prefab("ScenePrefab/Room/Background", "Background");
            // The room sprites the season lighting reaches by name; each needs a SpriteRenderer.
            foreach (string name in new[] { "窗户开-亮面", "窗户开-暗面", "地板光-开窗-亮面", "地板光-开窗-暗面", "墙面-暗面-0", "三角柜暗面", "桌-暗面", "三角柜亮面", "桌-亮面", "窗沿-高亮", "窗沿-亮", "桌-亮面2" })
            {
                Child(background, name, typeof(SpriteRenderer));
            }
            Child(Prefab("ScenePrefab/Room/Snow", "Snow"), "flake");
        }

        private static void RegisterForms()
        {
            GameObject loading = Prefab("UIPrefab/LoadInterface", "LoadInterface", typeof(LoadInterface));
            var slider = Child(loading, "Schedule", typeof(Slider)).GetComponent<Slider>();
            // A Slider's default maximum is 1, so without this its value would be clamped and
            // could not match a message count above 1.
            slider.maxValue = 100;
            loading.GetComponent<LoadInterface>().schedule = slider;
            Prefab("UIPrefab/OpenAnimationPanel", "OpenAnimationPanel", typeof(OpenAnimationPanel));
            Child(Prefab("UIPrefab/MainMenuPanel", "MainMenuPanel", typeof(MainMenuPanel)), "Btn_Start");

            FixedFormPrefab();

            // MenuPanel gets every referenced field wired by hand; the ad button is the Button on
            // the same object as the ad Image.
            GameObject menu = Prefab("UIPrefab/Menu Panel", "Menu Panel", typeof(MenuPanel), typeof(Animator));
            var panel = menu.GetComponent<MenuPanel>();
            panel.anim = menu.GetComponent<Animator>();
            panel.Advertising = Child(menu, "Advertising");
            panel.AdvertisingPanel = Child(menu, "AdvertisingPanel");
            panel.lizitiexiao = Child(panel.Advertising, "lizitiexiao");
            panel.guanGaoImage = Child(panel.Advertising, "guanGao", typeof(Image), typeof(Button)).GetComponent<Image>();
            panel.gunaGaoButton = panel.guanGaoImage.GetComponent<Button>();
            panel.guanGaos = Sprites("ad", 6);
        }
    }
}
