/*
 * Exercises the game's networking jobs against a server started in-process on port 0. The port the
 * server picks is published through the GAME_SERVER_PORT environment variable before the Network
 * singleton is initialised. Tests drive the engine with Until, which runs frames at real-time pace
 * until a condition holds. That lets server replies be delivered on the frame, and lets the game's
 * own timeouts run as they would in play. The server's Log callback records every request line,
 * and Requests counts those lines by protocol flag. Dispose closes the client before stopping the
 * server, then restores the TZ variable that LocalHour overwrites.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BRARILIO;
using DemoProject;
using GameServer;
using RoomUnit;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs that talk to the game server, each against the stand-in server started in-process
    /// on a free port.
    /// </summary>
    public class NetworkTests : GameTest
    {
        private readonly StandInServer server = new StandInServer();
        /// <summary>
        /// Request lines reported through server.Log. Both the Log callback and Requests lock the
        /// list itself, so adding and counting never overlap.
        /// </summary>
        private readonly List<string> requests = new List<string>();
        private readonly Network network;
        /// <summary>
        /// TZ as it was before the test, put back in Dispose. If it was unset this is null, and
        /// SetEnvironmentVariable with null removes the variable again.
        /// </summary>
        private readonly string tz = Environment.GetEnvironmentVariable("TZ");

        public NetworkTests()
        {
            server.Log = line => { lock (requests) requests.Add(line); };
            // Port 0 lets the server take any free port. server.Port is read only after Start, so
            // the environment variable cannot be set earlier.
            server.Start(0);
            // The port is in the environment before Init runs on the next lines.
            Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
            network = UnitySingleton<Network>.Instance;
            network.Init(); // as GameManager.Awake does
        }

        public override void Dispose()
        {
            network.Close();
            server.Stop();
            Environment.SetEnvironmentVariable("TZ", tz);
            // Without ClearCachedData, TimeZoneInfo.Local would keep the zone cached under
            // LocalHour's TZ into later tests.
            TimeZoneInfo.ClearCachedData();
            base.Dispose();
        }

        /// <summary>
        /// Runs frames until the condition holds, each as long as the real time since the last one, so that
        /// the game's timeouts wait for the server as long as in play.
        /// </summary>
        private static void Until(Func<bool> done, Action eachFrame = null)
        {
            // Each pass sleeps 5 ms, then advances the engine by the real time since the previous
            // frame, in seconds. For example, clock readings of 12 ms then 19 ms give
            // Engine.Frame(0.007).
            var clock = Stopwatch.StartNew();
            long last = 0;
            while (!done())
            {
                // The 60-second cap fails the test instead of hanging when a reply never comes.
                Assert.True(clock.ElapsedMilliseconds < 60000, "timed out");
                Thread.Sleep(5);
                // eachFrame runs before every engine frame. If done already holds on entry,
                // neither eachFrame nor a frame runs.
                eachFrame?.Invoke();
                long now = clock.ElapsedMilliseconds;
                Engine.Frame((now - last) / 1000f);
                last = now;
            }
        }

        private int Requests(string flag)
        {
            // A line counts when its first word is exactly the flag. The trailing space keeps a
            // flag that is a prefix of a longer flag name from matching that name's lines.
            lock (requests) return requests.Count(r => r.StartsWith(flag + " "));
        }

        // As the game's other callers do: the callback comes once the connection is up.
        private void Connected()
        {
            bool connected = false;
            network.ConnectServer(() => connected = true);
            // Returns only once the connect callback has run on a frame.
            Until(() => connected);
        }

        [Fact]
        public void TheConnectCallbackAndRepliesRunOnTheFrame()
        {
            int thread = 0;
            // The callback stores the id of the thread it ran on. Equal to the test thread, it
            // proves the callback was dispatched from Engine.Frame inside Until.
            network.ConnectServer(() => thread = Environment.CurrentManagedThreadId);
            Until(() => thread != 0);
            Assert.Equal(Environment.CurrentManagedThreadId, thread);
            CmdPackge reply = null;
            thread = 0;
            network.AddServiceListener(ProtocolFlag.MsgBoard, p => { reply = p; thread = Environment.CurrentManagedThreadId; });
            network.SendPkg(CmdPkgPool.GetCmdPkg(ProtocolFlag.MsgBoard, "upload", new MsgPkg { name = "猫", msg = "喵" }));
            Until(() => reply != null);
            Assert.Equal(Environment.CurrentManagedThreadId, thread);
            var m = Assert.IsType<MsgPkg>(reply.pkg.pkg);
            // The upload is echoed with the same command and fields, numbered 1 as the first entry
            // on the empty board.
            Assert.Equal(("upload", "猫", "喵", 1), (reply.pkg.cmd, m.name, m.msg, m.number));

            // The socket may hand over two frames in one read, or one frame in two reads.
            var receive = new ReceivePkg();
            var parsed = new List<CmdPackge>();
            byte[] a = PksHelper.ProcessSendPkg(ProtocolFlag.MsgBoard, new ProtocolPkg { cmd = "up", pkg = new MsgPkg { number = 2 } });
            byte[] b = PksHelper.ProcessSendPkg(ProtocolFlag.Gift, new ProtocolPkg { pkg = new GiftPkg { ticks = 5 } });
            // Bytes are copied at receive.Offset, behind any unfinished frame kept from the
            // previous read. ParseMsg is then given only the new byte count.
            Action<byte[]> read = bytes =>
            {
                bytes.CopyTo(receive.Buffer, receive.Offset);
                receive.ParseMsg(bytes.Length, parsed.Add);
            };
            // Two whole frames in one read yield two packets, in the order sent.
            read(a.Concat(b).ToArray());
            Assert.Equal(new[] { ProtocolFlag.MsgBoard, ProtocolFlag.Gift }, parsed.Select(p => p.flag));
            Assert.Equal(("up", 2), (parsed[0].pkg.cmd, ((MsgPkg)parsed[0].pkg.pkg).number));
            // Ten bytes are less than frame b: nothing new is parsed, and the bytes stay buffered.
            read(b.Take(10).ToArray());
            Assert.Equal(2, parsed.Count);
            read(b.Skip(10).ToArray());
            Assert.Equal(5, ((GiftPkg)parsed[2].pkg.pkg).ticks);
            // The rest completes frame b. Offset is back at 0, so no partial bytes remain.
            Assert.Equal(0, receive.Offset);
        }

        [Fact]
        public void EveryHeartbeatGoesOutAsHeart()
        {
            Connected();
            // Each Advance(61) is expected to cause one heartbeat.
            Engine.Advance(61);
            Engine.Advance(61);
            // Counting Heart and NullPkg together waits until both sends have arrived, whatever
            // flag they carry. The next line then requires that both were Heart.
            Until(() => Requests("Heart") + Requests("NullPkg") == 2);
            Assert.Equal(2, Requests("Heart"));
        }

        private MessageBoardPanel OpenMessageBoard()
        {
            // A GameManager object is created before the panel opens.
            new GameObject("GameManager").AddComponent<GameManager>();
            // The panel prefab is built by hand, each field the panel reads wired to a named child
            // with the component it needs.
            GameObject root = Prefab("UIPrefab/MessageBoardPanel", "MessageBoardPanel", typeof(MessageBoardPanel));
            var p = root.GetComponent<MessageBoardPanel>();
            p.panel = Child(root, "Panel");
            p.EditData = Child(root, "EditData");
            p.inputField = Child(p.EditData, "InputField", typeof(InputField)).GetComponent<InputField>();
            p.errorText = Child(root, "ErrorText");
            p.errorText.SetActive(false);
            p.errorAnimator = Child(root, "Error", typeof(Animator)).GetComponent<Animator>();
            p.MessageBoard = Child(root, "MessageBoard");
            p.messageBoardReturn = Child(p.MessageBoard, "Return");
            p.theInput = Child(p.MessageBoard, "TheInput", typeof(InputField)).GetComponent<InputField>();
            p.scrollRect = Child(p.MessageBoard, "Scroll View", typeof(ScrollRect)).GetComponent<ScrollRect>();
            p.Content = Child(p.scrollRect.gameObject, "Content", typeof(RectTransform));
            p.rectContent = (RectTransform)p.Content.transform;
            p.scrollRect.content = p.rectContent;
            p.Information = Child(p.Content, "Information");
            Child(p.Information, "TextName", typeof(Text));
            Child(p.Information, "Text", typeof(Text));
            Child(p.Content, "Bottom");
            p._name = Child(p.MessageBoard, "name");
            p.extensionSpring = Child(p.MessageBoard, "ExtensionSpring", typeof(RectTransform));
            p.loading = Child(p.MessageBoard, "Loading");
            p.loaded = Child(p.MessageBoard, "Loaded");
            p._nameDown = Child(p.MessageBoard, "nameDown");
            p.extensionSpringDown = Child(p.MessageBoard, "ExtensionSpringDown", typeof(RectTransform));
            p.loadingDown = Child(p.MessageBoard, "LoadingDown");
            p.loadedDown = Child(p.MessageBoard, "LoadedDown");

            // The phone in the room opens the board.
            new GameObject("Phone").AddComponent<PhoneUnit>().MouseUp();
            Engine.Frame();
            return GameObject.Find("Canvas(Clone)/PopUp/MessageBoardPanel(Clone)").GetComponent<MessageBoardPanel>();
        }

        private static string[] Rows(MessageBoardPanel p)
        {
            // The first and last children of Content are skipped: Range starts at 1 and takes
            // childCount - 2 entries. With Information, two rows and Bottom, childCount 4 yields
            // children 1 and 2.
            return Enumerable.Range(1, p.Content.transform.childCount - 2)
                .Select(i => p.Content.transform.GetChild(i).Find("Text").GetComponent<Text>().text).ToArray();
        }

        // A drag of the list: a press arms the springs, then the content moves frame by frame.
        private static void Drag(RectTransform content, params float[] ys)
        {
            // Only one frame sees the button held. After release, each y is written straight to
            // anchoredPosition and given its own frame.
            Input.SetMouseButton(0, true);
            Engine.Frame();
            Input.SetMouseButton(0, false);
            foreach (float y in ys)
            {
                content.anchoredPosition = new Vector2(0, y);
                Engine.Frame();
            }
        }

        [Fact]
        public void MessageBoardShowsPostsAndPullsOlderAndNewer()
        {
            server.Board.Add("甲", "一");
            server.Board.Add("乙", "二");
            server.Board.Add("丙", "三");
            MessageBoardPanel p = OpenMessageBoard();
            // Connects after the panel is open, so its requests have a live connection.
            Connected();

            p.MessageBoardButton();
            Assert.True(p.EditData.activeSelf);
            p.inputField.text = "小明";
            p.EditDataButton(0);
            Assert.True(p.MessageBoard.activeSelf);
            // Only the newest of the three seeded posts is loaded at first.
            Until(() => Rows(p).Length == 1);
            Assert.Equal(new[] { "三" }, Rows(p));
            Drag(p.rectContent, 300);             // scrolled on, not pulled: no spring
            Assert.False(p.extensionSpring.activeSelf);

            p.theInput.text = "你好";
            p.OnTheInput();
            // The post becomes entry 4 after the three seeded ones, and the input field is cleared
            // once it is sent.
            Until(() => server.Board.Newest == 4);
            Assert.Equal(("小明", "你好"), (server.Board.Get(4).name, server.Board.Get(4).msg));
            Assert.Equal("", p.theInput.text);

            // Pull down past 200 and let go: one older message on top.
            Drag(p.rectContent, -250, -20);
            Until(() => Rows(p).Length == 2);
            // Pull up at the bottom (estimated from the row count: 2 rows end at -236): the next one below.
            p.rectContent.sizeDelta = new Vector2(1022, 2000);
            Drag(p.rectContent, -150, -195);
            Until(() => Rows(p).Length == 3);
            // The older post is added above and the player's own post below, in board order.
            Assert.Equal(new[] { "二", "三", "你好" }, Rows(p));
        }

        [Fact]
        public void BoardShowsTheErrorWhenTheServerDoesNotAnswer()
        {
            // With the server stopped nothing is answered. The error must appear between 2.5 s and
            // 3.5 s after the board is opened.
            server.Stop();
            MessageBoardPanel p = OpenMessageBoard();
            p.MessageBoardButton();
            Engine.Advance(2.5f);
            Assert.False(p.errorText.activeSelf);
            Engine.Advance(1f);
            Assert.True(p.errorText.activeSelf);
        }

        [Fact]
        public void NicknameIsRefusedWhenBannedOrTooLong()
        {
            MessageBoardPanel p = OpenMessageBoard();
            p.MessageBoardButton();
            p.inputField.text = "大笨蛋";
            p.EditDataButton(0);
            // A refused nickname is replaced in the field by the refusal text. This happens for a
            // banned word and for a name of 11 characters.
            Assert.Equal("非法关键字", p.inputField.text);
            p.inputField.text = "一二三四五六七八九十一";
            p.EditDataButton(0);
            Assert.Equal("昵称过长", p.inputField.text);
            // Neither refusal stores a nickname or opens the board.
            Assert.False(PlayerPrefs.HasKey("nickname"));
            Assert.False(p.MessageBoard.activeSelf);
        }

        // A list's pull indicator parts (name, spring, loading, loaded) on a board 540 right of the canvas origin.
        private static GameObject[] PullParts(out ScrollRect list)
        {
            var board = new GameObject("MessageBoard");
            board.transform.localPosition = new Vector3(540, 0, 0);
            list = Child(board, "Scroll View", typeof(ScrollRect)).GetComponent<ScrollRect>();
            list.content = (RectTransform)Child(list.gameObject, "Content", typeof(RectTransform)).transform;
            // Order of the returned parts: name, spring, loading, loaded. The test reads the
            // spring as index 1.
            return new[] { Child(board, "name"), Child(board, "ExtensionSpring", typeof(RectTransform)), Child(board, "Loading"), Child(board, "Loaded") };
        }

        [Fact]
        public void PullSpringsStretchOnlyForAPull_UnderTheList()
        {
            GameObject[] top = PullParts(out ScrollRect topList);
            var up = topList.gameObject.AddComponent<RefreshUp>();
            (up._name, up.extensionSpring, up.loading, up.loaded, up.scrollRect, up.Content) = (top[0], top[1], top[2], top[3], topList, topList.content);
            GameObject[] bottom = PullParts(out ScrollRect bottomList);
            var down = bottomList.gameObject.AddComponent<RefreshDown>();
            (down._name, down.extensionSpring, down.loading, down.loaded, down.scrollRect, down.Content) = (bottom[0], bottom[1], bottom[2], bottom[3], bottomList, bottomList.content);
            // Only the bottom list gets tall content, so it has a bottom to pull past.
            bottomList.content.sizeDelta = new Vector2(1022, 2000);
            // One frame lets both components start before any drag.
            Engine.Frame();

            // Scrolled on, the top list shows no spring; pulled down 200, its spring fills the gap.
            Drag(topList.content, 300);
            Assert.False(top[1].activeSelf);
            Drag(topList.content, -100, -200);
            var spring = (RectTransform)top[1].transform;
            // Pulled to -200, the spring is 200 tall and centred at -100, half its height, so it
            // fills the gap from 0 to -200.
            Assert.Equal((new Vector2(0, -100), 200f), (spring.anchoredPosition, spring.sizeDelta.y));
            // No rows counted: the bottom is estimated at -1776, so -1600 is a pull of 176 past it.
            Drag(bottomList.content, -1700, -1600);
            spring = (RectTransform)bottom[1].transform;
            // At -1600, 176 above the estimated bottom of -1776, the spring is 176 tall and
            // centred at 88, half its height.
            Assert.Equal((new Vector2(0, 88), 176f), (spring.anchoredPosition, spring.sizeDelta.y));
        }

        private LookAtTheLetterPanel OpenLetterPanel()
        {
            GameObject root = Prefab("UIPrefab/LookAtTheLetterPanel", "LookAtTheLetterPanel", typeof(LookAtTheLetterPanel));
            var p = root.GetComponent<LookAtTheLetterPanel>();
            p.BtnObjs = Enumerable.Range(0, 6).Select(i => Child(root, "Btn" + i)).ToArray();
            p.BeginnerGuidancePanel_3 = Child(root, "BeginnerGuidancePanel_3");
            p.BeginnerGuidancePanel_3.SetActive(false);
            p.Finger = Child(root, "Finger");
            p.History = Child(root, "History");
            p.Player = Child(root, "Player");
            p.deliverLetters = Child(root, "DeliverLetters");
            p.jumpOver = Child(root, "JumpOver");
            p.RefreshThe = Child(root, "RefreshThe");
            p.RefreshPlayerLetters = Child(root, "RefreshPlayerLetters");
            p.EditData = Child(root, "EditData");
            p.EditData.SetActive(false);
            p.EditDataObject = Child(p.EditData, "EditDataObject");
            p.EditDataObjectText = Child(p.EditData, "EditDataObjectText");
            p.EditDataText = Child(p.EditData, "EditDataText");
            p.EditDataText.SetActive(false);
            p.inputField = Child(p.EditData, "InputField", typeof(InputField)).GetComponent<InputField>();
            p.gallerys = new Sprite[5];
            p.closedFunctionImages = Enumerable.Range(0, 3).Select(i => Child(root, "Image" + i, typeof(Image)).GetComponent<Image>()).ToArray();
            p.contentTexts = Enumerable.Range(0, 3).Select(i => Child(root, "Text" + i, typeof(Text)).GetComponent<Text>()).ToArray();
            GameObject paper = Child(root, "LetterPaper", typeof(ReadContent));
            p.readContent = paper.GetComponent<ReadContent>();
            p.readContent.contentTexts = Enumerable.Range(0, 3).Select(i => Child(paper, "Content" + i, typeof(Text)).GetComponent<Text>()).ToArray();
            Prefab("BRARILIO/LetterPaper", "LetterPaper");

            // The tutorial step and a stamina of 10 are stored before the panel is shown.
            PlayerPrefs.SetString("Tutorial_2", "1");
            PlayerPrefs.SetFloat("PhysicalPower", 10);
            AchievementHelper.Add("婚姻不止恋爱的酸臭2"); // chapter one done: other players' letters are open
            UIManager.GetInstance().ShowUIForms("LookAtTheLetterPanel");
            Engine.Frame();
            // Connects only after the panel's first frame has run.
            Connected();
            return GameObject.Find("Canvas(Clone)/PopUp/LookAtTheLetterPanel(Clone)").GetComponent<LookAtTheLetterPanel>();
        }

        // Right is the newer letter ("up"), left the older one ("bouttom").
        private static void Swipe(float dx)
        {
            // Presses at (540, 960), moves by dx in one frame and releases in the next. The sign
            // of dx picks the direction.
            Input.SetMousePosition(new Vector3(540, 960, 0));
            Input.SetMouseButton(0, true);
            Engine.Frame();
            Input.SetMousePosition(new Vector3(540 + dx, 960, 0));
            Engine.Frame();
            Input.SetMouseButton(0, false);
            Engine.Frame();
        }

        [Fact]
        public void OtherPlayersLettersPageBothWaysWithTheEndsAndTheCache()
        {
            server.Letters.Add("甲", "一");
            server.Letters.Add("乙", "二");
            server.Letters.Add("丙", "三");
            LookAtTheLetterPanel p = OpenLetterPanel();
            Text shown = p.contentTexts[0];

            // Mode 1 fetches the newest letter; the author appears in the second text.
            p.HistoryOrPresent(1);
            Until(() => shown.text == "三");
            Assert.Equal("丙", p.contentTexts[1].text);
            Swipe(200);
            // Nothing is newer, so the reply for no further letters is shown.
            Until(() => shown.text == "没有更多信使们的信，请稍后再试");
            Swipe(-200);
            // Going back to a letter already fetched needs no request and no waiting frame.
            Assert.Equal("三", shown.text); // from the cache, at once
            Swipe(-200);
            Until(() => shown.text == "二");
            Swipe(-200);
            Until(() => shown.text == "一");
            Swipe(-200);
            Until(() => shown.text == "已是最早的信");
            Swipe(200);
            Assert.Equal("一", shown.text);
            // Five requests in all: the newest letter, the empty newer reply, the two older
            // letters and the empty older reply. The two cached steps send none.
            Assert.Equal(5, Requests("MessageProtocol"));
        }

        [Fact]
        public void AnEmptyLetterReplyIsShownButNotKeptAsALetter()
        {
            LookAtTheLetterPanel p = OpenLetterPanel();
            Text shown = p.contentTexts[0];
            p.HistoryOrPresent(1);
            // With no letters on the server, the first fetch already gets the empty reply.
            Until(() => shown.text == "没有更多信使们的信，请稍后再试");

            server.Letters.Add("甲", "一");
            // The newer swipe starts from the empty reply and still fetches the letter added
            // since.
            Swipe(200);
            Until(() => shown.text == "一");
            Swipe(-200);
            // Nothing is older than that letter. The empty reply was not cached as a letter, so it
            // is not shown as one.
            Until(() => shown.text == "已是最早的信");
        }

        [Fact]
        public void ABannedNicknameIsRefusedOnTheLetterPanelBeforeTheBoardIsOpened()
        {
            new GameObject("GameManager").AddComponent<GameManager>();
            LookAtTheLetterPanel look = OpenLetterPanel();
            look.PlayerLetterPanel();
            look.inputField.text = "坏蛋小猫";
            // A single press is enough for the refusal; the board has not been opened in this
            // test.
            look.EditDataButton();
            Assert.Equal("非法关键字", look.inputField.text);
            Assert.False(PlayerPrefs.HasKey("nickname"));
        }

        [Fact]
        public void ALetterIsWrittenAfterTheNicknameAndSentWithIt()
        {
            // The writing form's prefab is registered with its input field before the letter panel
            // opens it.
            GameObject form = Prefab("UIPrefab/EpistolizePanel", "EpistolizePanel", typeof(EpistolizePanel));
            form.GetComponent<EpistolizePanel>().inputField = Child(form, "InputField", typeof(InputField)).GetComponent<InputField>();
            LookAtTheLetterPanel look = OpenLetterPanel();

            look.PlayerLetterPanel();
            look.inputField.text = "小明";
            look.EditDataButton();
            look.EditDataButton(); // the second press confirms
            var write = GameObject.Find("Canvas(Clone)/PopUp/EpistolizePanel(Clone)").GetComponent<EpistolizePanel>();
            Assert.True(write.gameObject.activeSelf);
            // Confirming the nickname hides the letter panel and shows the writing form.
            Assert.False(look.gameObject.activeSelf);

            write.inputField.text = "亲爱的楼主：你好";
            write.Send();
            Until(() => !write.gameObject.activeSelf);
            // The letter is entry 1 on the server and carries the nickname confirmed earlier.
            MsgPkg letter = server.Letters.Get(1);
            Assert.Equal(("小明", "亲爱的楼主：你好"), (letter.name, letter.msg));
            UIManager.GetInstance().ShowUIForms("LookAtTheLetterPanel");
            // After 3.5 s, past the window in which the board's error appeared, no refresh button
            // has come up.
            Engine.Advance(3.5f);
            Assert.False(look.RefreshPlayerLetters.activeSelf); // the upload was answered: no error
        }

        [Fact]
        public void ALetterThatTimedOutIsSentAgainWithItsTextByTheRefreshButton()
        {
            GameObject form = Prefab("UIPrefab/EpistolizePanel", "EpistolizePanel", typeof(EpistolizePanel));
            form.GetComponent<EpistolizePanel>().inputField = Child(form, "InputField", typeof(InputField)).GetComponent<InputField>();
            int replies = 0;
            // Counts every MessageProtocol reply the client receives.
            network.AddServiceListener(ProtocolFlag.MessageProtocol, _ => replies++);
            LookAtTheLetterPanel look = OpenLetterPanel();
            // A stored nickname makes the letter panel open the writing form directly.
            PlayerPrefs.SetString("nickname", "小明");
            look.PlayerLetterPanel();
            var write = GameObject.Find("Canvas(Clone)/PopUp/EpistolizePanel(Clone)").GetComponent<EpistolizePanel>();

            network.Close(); // the connection drops: the letter does not go out
            write.inputField.text = "亲爱的楼主：你好";
            write.Send();
            // Even after 3.5 s the server holds no letter.
            Engine.Advance(3.5f);
            Assert.Equal(0, server.Letters.Newest);
            write.Close();
            UIManager.GetInstance().ShowUIForms("LookAtTheLetterPanel");
            // Reopening the panel shows the refresh button for the unanswered letter.
            Until(() => look.RefreshPlayerLetters.activeSelf);
            // Mode 2 sends the kept letter again. One reply arrives, and the server stores it with
            // the original nickname and text.
            look.HistoryOrPresent(2);
            Until(() => replies == 1);
            MsgPkg letter = server.Letters.Get(1);
            Assert.Equal(("小明", "亲爱的楼主：你好"), (letter.name, letter.msg));
            Engine.Advance(3.5f);
            Assert.False(look.RefreshPlayerLetters.activeSelf);
        }

        /// <summary>Sets the local time zone so that the local clock shows the given hour now.</summary>
        private static void LocalHour(int hour)
        {
            // Offset from UTC that makes the clock show the given hour, folded into -12..14. For
            // example, hour 19 at UTC hour 2 gives 17, which becomes -7.
            int offset = hour - DateTime.UtcNow.Hour;
            if (offset > 14) offset -= 24;
            if (offset < -12) offset += 24;
            // Etc/GMT zones are named with the opposite sign, so -7 is written Etc/GMT+7 and +3 as
            // Etc/GMT-3.
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset <= 0 ? "+" : "-") + Math.Abs(offset));
            // Makes TimeZoneInfo.Local and DateTime.Now follow the new TZ at once.
            TimeZoneInfo.ClearCachedData();
        }

        private (GiftUnit, UnitManager) RoomWithGift()
        {
            var room = new GameObject("Room");
            var gift = Child(room, "TakeOut", typeof(GiftUnit)).GetComponent<GiftUnit>();
            gift.food = Child(gift.gameObject, "Food", typeof(SpriteRenderer));
            // Food and bottom start hidden, so a gift arriving is seen as food turning active.
            gift.food.SetActive(false);
            gift.bottom = Child(gift.gameObject, "Bottom", typeof(SpriteRenderer));
            gift.bottom.SetActive(false);
            // The manager collects the room's units, so MouseDown and MouseUp reach the gift by
            // its object name.
            var units = new UnitManager(null);
            units.AddComponentsInChildren(room.transform);
            return (gift, units);
        }

        [Fact]
        public void TakeoutGiftComesInTheEveningAndGivesStamina()
        {
            LocalHour(19);
            var (gift, units) = RoomWithGift();
            GameData.GetData<PlayerData>().takeOutTimer = 0; // no gift yet
            float stamina = 0;
            // Stamina messages carry the amount as the second string value; adding them up counts
            // every grant.
            MessageCenter.AddMsgListener("PhysicalPower", kv => stamina += float.Parse(((string[])kv.Values)[1]));

            // units.Update runs before each frame, so the gift check runs while the engine
            // advances.
            Until(() => gift.food.activeSelf, units.Update);
            units.MouseDown("TakeOut");
            units.MouseUp("TakeOut");
            Assert.False(gift.food.activeSelf);
            // Collecting the gift hides the food and grants 20 stamina in total.
            Assert.Equal(20, stamina);
        }

        [Fact]
        public void GiftWaitsADayAndFollowsTheServersHour()
        {
            LocalHour(19);
            var (gift, units) = RoomWithGift();
            // Twenty hours since the last gift is less than a day, so no Gift request goes out
            // over 20 frames.
            GameData.GetData<PlayerData>().takeOutTimer = DateTime.Now.AddHours(-20).Ticks;
            Connected();
            for (int i = 0; i < 20; i++)
            {
                units.Update();
                Engine.Frame();
                Thread.Sleep(5);
            }
            Assert.Equal(0, Requests("Gift"));

            GameData.GetData<PlayerData>().takeOutTimer = DateTime.Now.AddDays(-1).Ticks;
            // The server now reports 10:00 today. After its reply the food stays hidden, though a
            // full day has passed and the local clock shows the evening.
            server.Now = () => DateTime.Today.AddHours(10);
            int replies = 0;
            network.AddServiceListener(ProtocolFlag.Gift, _ => replies++);
            Until(() => replies == 1, units.Update);
            Assert.False(gift.food.activeSelf);
        }
    }
}
