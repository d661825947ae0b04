/*
 * Checks the framework rules. TestForm is a BaseUIForm whose Awake copies its type and show mode
 * from public fields and subscribes to "Ping", recording each payload as a comma-joined string.
 * FrameworkTests opens forms through UIManager and checks which nodes are active under
 * Canvas(Clone), then sends messages between two forms. A local server is used to check the
 * CmdPkgPool rule around Network.SendPkg and Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using BRARILIO;
using DemoProject;
using GameServer;
using RoomUnit;
using Server;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>A form as the game's forms are written: its type set in Awake, messages received there.</summary>
    public class TestForm : BaseUIForm
    {
        public UIFormType type;
        public UIFormShowMode mode;
        /// <summary>
        /// Counts Awake calls; reopening a loaded form must leave it at 1.
        /// </summary>
        public int awakes;
        public List<string> got = new List<string>();
        public MessageCenter.DelMessageDelivery handler;

        private void Awake()
        {
            awakes++;
            CurrentUIType.UIForms_Type = type;
            CurrentUIType.UIForms_ShowMode = mode;
            // The delegate is kept so a test can remove exactly this listener.
            handler = p => got.Add(string.Join(",", (string[])p.Values));
            ReceiveMessage("Ping", handler);
        }

        public void Say(string type, string name, object content) => SendMessage(type, name, content);
    }

    /// <summary>The rules the jobs rest on: forms by type and show mode, messages, the package pool.</summary>
    public class FrameworkTests : GameTest
    {
        private static TestForm Form(string name, UIFormType type, UIFormShowMode mode)
        {
            // Fields are set on the prefab before any open, so the opened copy's Awake reads them.
            var form = Prefab("UIPrefab/" + name, name, typeof(TestForm)).GetComponent<TestForm>();
            form.type = type;
            form.mode = mode;
            return form;
        }

        /// <summary>
        /// GameObject.Find returns only active objects, so a hidden form reads as not shown.
        /// </summary>
        private static bool Shown(string path) => GameObject.Find("Canvas(Clone)/" + path + "(Clone)") != null;

        private static T Live<T>(string path) where T : Component => GameObject.Find("Canvas(Clone)/" + path + "(Clone)").GetComponent<T>();

        [Fact]
        public void FormsGoUnderTheirTypeNodeAndShowAndCloseByShowMode()
        {
            Form("MainMenuPanel", UIFormType.Normal, UIFormShowMode.Normal);
            Form("FixedForm", UIFormType.Fixed, UIFormShowMode.ReverseChange);
            Form("HintWindow", UIFormType.PopUp, UIFormShowMode.ReverseChange);
            Prefab("UIPrefab/ComingSoonPanel", "ComingSoonPanel", typeof(ComingSoonPanel));
            Form("StageEntrancePanel", UIFormType.PopUp, UIFormShowMode.HideOther);
            UIManager ui = UIManager.GetInstance();

            ui.ShowUIForms("MainMenuPanel");
            ui.ShowUIForms("FixedForm");
            ui.ShowUIForms("HintWindow");
            // Placed by the type its Awake set, so Awake has run when the open returns.
            Assert.True(Shown("Normal/MainMenuPanel") && Shown("Fixed/FixedForm") && Shown("PopUp/HintWindow"));

            // ReverseChange: a pop-up over a pop-up keeps the lower one; closing pops back to it.
            ui.ShowUIForms("ComingSoonPanel");
            Assert.True(Shown("PopUp/ComingSoonPanel") && Shown("PopUp/HintWindow"));
            Live<ComingSoonPanel>("PopUp/ComingSoonPanel").Close();
            Assert.False(Shown("PopUp/ComingSoonPanel"));
            Assert.True(Shown("PopUp/HintWindow") && Shown("Fixed/FixedForm"));
            ui.CloseUIForms("HintWindow");
            Assert.False(Shown("PopUp/HintWindow"));
            Assert.True(Shown("Fixed/FixedForm") && Shown("Normal/MainMenuPanel"));

            // Loaded once: opening again shows the same form.
            ui.ShowUIForms("HintWindow");
            Assert.Equal(1, Live<TestForm>("PopUp/HintWindow").awakes);
            // PopUp holds two children, HintWindow and the closed ComingSoonPanel: childCount
            // includes inactive children even though Find skips them, so closing hides a form
            // rather than destroying it.
            Assert.Equal(2, GameObject.Find("Canvas(Clone)/PopUp").transform.childCount);

            // HideOther hides the normal and stacked forms and gives them back on close.
            ui.ShowUIForms("StageEntrancePanel");
            Assert.True(Shown("PopUp/StageEntrancePanel"));
            Assert.False(Shown("Normal/MainMenuPanel") || Shown("Fixed/FixedForm") || Shown("PopUp/HintWindow"));
            ui.CloseUIForms("StageEntrancePanel");
            Assert.False(Shown("PopUp/StageEntrancePanel"));
            Assert.True(Shown("Normal/MainMenuPanel") && Shown("Fixed/FixedForm") && Shown("PopUp/HintWindow"));

            ui.CloseUIForms("MainMenuPanel");
            Assert.False(Shown("Normal/MainMenuPanel"));
        }

        [Fact]
        public void AMessageReachesEveryListenerOfItsTypeUntilRemoved()
        {
            Form("HintWindow", UIFormType.PopUp, UIFormShowMode.ReverseChange);
            Form("SetPanel", UIFormType.PopUp, UIFormShowMode.ReverseChange);
            UIManager.GetInstance().ShowUIForms("HintWindow");
            UIManager.GetInstance().ShowUIForms("SetPanel");
            TestForm a = Live<TestForm>("PopUp/HintWindow"), b = Live<TestForm>("PopUp/SetPanel");

            // The payload {"x", "1"} is recorded as "x,1", and the sender hears its own message
            // too.
            a.Say("Ping", "PING", new[] { "x", "1" });
            Assert.Equal(new[] { "x,1" }, a.got);
            Assert.Equal(new[] { "x,1" }, b.got);

            MessageCenter.RemoveMsgListener("Ping", a.handler);
            b.Say("Ping", "PING", new[] { "z" });
            Assert.Equal(new[] { "x,1" }, a.got);
            Assert.Equal(new[] { "x,1", "z" }, b.got);
        }

        [Fact]
        public void APackageIsReusedOnceNetworkHasSentIt()
        {
            var server = new StandInServer();
            // Port 0 lets the system choose a free port; the chosen port is passed through
            // GAME_SERVER_PORT before Init and ConnectServer.
            server.Start(0);
            Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
            try
            {
                Network network = UnitySingleton<Network>.Instance;
                network.Init();
                bool connected = false;
                network.ConnectServer(() => connected = true);
                var clock = Stopwatch.StartNew();
                // Polls for up to 5 s, pumping frames so the connect callback can run.
                while (!connected && clock.ElapsedMilliseconds < 5000)
                {
                    Thread.Sleep(5);
                    Engine.Frame();
                }
                Assert.True(connected);

                CmdPackge first = CmdPkgPool.GetCmdPkg(ProtocolFlag.MsgBoard, "upload", new MsgPkg { name = "猫", msg = "喵" });
                // While the first package is unsent, a second request gets another object; this
                // overload takes no command, so cmd stays null.
                CmdPackge pending = CmdPkgPool.GetCmdPkg(ProtocolFlag.Gift, new GiftPkg());
                Assert.NotSame(first, pending);
                Assert.Null(pending.pkg.cmd);

                // After sending, the same object is handed out again with its flag, command and
                // body overwritten.
                network.SendPkg(first);
                var update = new MsgPkg { number = 4 };
                CmdPackge again = CmdPkgPool.GetCmdPkg(ProtocolFlag.MsgBoard, "update", update);
                Assert.Same(first, again);
                Assert.Equal((ProtocolFlag.MsgBoard, "update", (BasePkg)update), (again.flag, again.pkg.cmd, again.pkg.pkg));

                // Closing the connection empties the pool.
                network.SendPkg(again);
                network.Close();
                Assert.NotSame(again, CmdPkgPool.GetCmdPkg(ProtocolFlag.MsgBoard, "update", update));
            }
            finally
            {
                // Stopped in finally so the port is released even when an assertion fails.
                server.Stop();
            }
        }
    }
}
