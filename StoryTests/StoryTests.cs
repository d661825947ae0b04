/*
 * Drives the story-side jobs through the StoryScene helpers: the letter archive, the monthly news,
 * the TV, a story chapter and the team window. Each test registers the prefabs its job opens, sets
 * PlayerPrefs or GameData first, and opens the job through the UI managers. It then steps frames
 * or advances the engine clock and reads back text, saved keys and game data. TVPrefabs, Channel
 * and Tap serve only the TV test: the first builds the node names the TV code looks up, and the
 * other two press controls and pump frames until the view catches up.
 */
using System.Linq;
using System.Threading;
using BRARILIO;
using DemoProject;
using DragonBones;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>One test per job: letter archive, monthly news, TV, story, team.</summary>
    public class StoryJobTests : StoryScene
    {
        [Fact]
        public void LetterArchive_NextPageCostsStamina_PreviousIsFree_PlaceAndDateSaved_100PagesEarned()
        {
            // The page total starts at 99, one short of the 100 in the test name, so the pages
            // turned in this test are enough for the achievement asserted after Close.
            PlayerPrefs.SetInt("NumberOfTotalPages", 99);
            // Stamina starts at 10 of 50 and each forward turn costs one: the first NextPage
            // leaves 9/50, and the two turns after it leave 7/50.
            OpenFixedForm(10, 50);
            LetterPrefabs();
            // Collects every "season" event raised while the archive runs; only the last one is
            // checked, and it must carry the value 2.
            var seasons = ListenEvent("season");
            LookAtTheLetterPanel panel = OpenLetters();
            Assert.Equal("小鱼", LetterName);

            NextPage();
            Assert.Equal("阿树", LetterName);
            Assert.Equal("9/50", Stamina);
            NextPage();
            // After three forward turns the list has come back round to the first name, and the
            // saved page, file, year and month describe the letter now shown.
            NextPage();
            Assert.Equal("小鱼", LetterName);
            Assert.Equal("夏天来了", LetterText.Substring(0, 4));
            Assert.Equal(new[] { 0, 2 }, new[] { PlayerPrefs.GetInt("_PageNnumber"), PlayerPrefs.GetInt("FileNumber") });
            Assert.Equal("2008/08", PlayerPrefs.GetString("Year") + "/" + PlayerPrefs.GetString("Month"));
            Assert.Equal(2, ((RoomUnit.UnitEventClass<int>)seasons.Last()).Value);

            // Going back is free: stamina stays at the 7/50 reached after three paid turns from
            // 10.
            PreviousPage();
            Assert.Equal("晴天", LetterName);
            Assert.Equal("7/50", Stamina);

            // Closing the panel is the step that grants the achievement and hides the letters
            // form.
            panel.Close();
            Assert.True(Earned("你是职业邮差！"));
            Assert.False(Shown(Letters));
        }

        [Fact]
        public void MonthlyNews_ShowsTheSavedMonth_GuideOnlyTheFirstTime()
        {
            GameObject go = Prefab("UIPrefab/BreakingNews", "BreakingNews", typeof(BreakingNews));
            // Both Text fields are wired by hand because BreakingNews writes into contentHead and
            // content directly.
            go.GetComponent<BreakingNews>().contentHead = Child(go, "Head", typeof(Text)).GetComponent<Text>();
            go.GetComponent<BreakingNews>().content = Child(go, "Content", typeof(Text)).GetComponent<Text>();
            PlainForm("BeginnerGuidance_BreakingNews", typeof(BeginnerGuidance_BreakingNews));
            // A bare object named GameManager: the news form hides it while open and shows it
            // again on close, as the asserts around the close check.
            var room = new GameObject("GameManager");
            // The header is built from these two keys: "2008" and "09" give "2008年09月" followed by
            // the fixed second line.
            PlayerPrefs.SetString("Year", "2008");
            PlayerPrefs.SetString("Month", "09");

            Singleton<RoomUnit.UnitUIManager>.Instance.ShowUIForms("BreakingNews");
            Engine.Frame();
            var news = Live<BreakingNews>(PopUp + "BreakingNews(Clone)");
            Assert.Equal("2008年09月\n本月大事记录", news.contentHead.text);
            Assert.StartsWith("秋风起了", news.content.text);
            Assert.False(room.activeSelf);
            Assert.True(Shown(PopUp + "BeginnerGuidance_BreakingNews(Clone)"));

            // The guide is closed before the news. On the second open only the news appears,
            // because the guide shows the first time only.
            Live<BeginnerGuidance_BreakingNews>(PopUp + "BeginnerGuidance_BreakingNews(Clone)").Close();
            news.Close();
            Assert.True(room.activeSelf);
            Singleton<RoomUnit.UnitUIManager>.Instance.ShowUIForms("BreakingNews");
            Engine.Frame();
            Assert.True(Shown(PopUp + "BreakingNews(Clone)"));
            Assert.False(Shown(PopUp + "BeginnerGuidance_BreakingNews(Clone)"));
        }

        [Fact]
        public void TV_NewsPlaysItsClipsWithSubtitles_ThenBackToChannels_GameCartridgeOpensTetris()
        {
            TVPrefabs();
            // The intro clip lasts 4 s and the body clip 6 s. After 3.5 s the intro subtitles are
            // still showing, and at 7.5 s the body clip is playing. By 10.5 s, past the 10 s
            // total, the news frames are gone and the channel buttons are back.
            Resources.Register("Audio/新闻1片头", AudioClip.Create("新闻1片头", 4f));
            Resources.Register("Audio/新闻1正文", AudioClip.Create("新闻1正文", 6f));
            UIManager.GetInstance().ShowUIForms("TVPanel");
            Engine.Frame();
            const string tv = PopUp + "TVPanel(Clone)";
            // The remote control button opens RemoteControlWindow, where the channel buttons and
            // the program list live.
            Live<Button>(tv + "/RemoteControl").onClick.Invoke();
            Channel("CH1");

            Tap(tv + "/RemoteControlWindow(Clone)/ProgramList(Clone)/Scroll/Viewport/NewsContent(Clone)/News1");
            Text subtitle = Live<Text>(tv + "/NewsFrames(Clone)/Text");
            Assert.Equal("各位观众晚上好，欢迎收看猫咪新闻。", subtitle.text);
            Engine.Advance(3.5f);
            Assert.StartsWith("今天小区的樱花开了", subtitle.text);
            Engine.Advance(4f);
            Assert.StartsWith("天气预报", subtitle.text);
            Assert.Equal("新闻1正文", Live<AudioSource>("AudioManager").clip.name);
            Engine.Advance(3f);
            Assert.Null(GameObject.Find(tv + "/NewsFrames(Clone)"));
            Assert.True(Shown(tv + "/RemoteControlWindow(Clone)/channelButton"));

            // Both the bought flag and the cartridge key are set before switching to CH2. With
            // them, tapping Tetris closes the TV and opens TetrisMenuPanel under Normal.
            GameData.GetData<TVData>().isBuyFC = true;
            PlayerPrefs.SetString("俄罗斯方块卡带", "1");
            Channel("CH2");
            Tap(tv + "/RemoteControlWindow(Clone)/ProgramList(Clone)/Scroll/Viewport/MiniGameContent(Clone)/Tetris");
            Assert.False(Shown(tv));
            Assert.True(Shown("Canvas(Clone)/Normal/TetrisMenuPanel(Clone)"));
        }

        [Fact]
        public void Story_ChapterPlaysLetterAndChoice_BranchFinishesWithAchievement_NextChapterSaved()
        {
            StoryPrefabs();
            StagePrefabs();
            OpenFixedForm(10, 50);
            // Records LookPlot_2 messages, and exactly one is expected once the first part of the
            // chapter has finished.
            var plot2 = Listen("LookPlot_2");
            LookPlot();
            // The goin1 frame event on the entrance armature moves play on; the chapter first
            // opens the crime scene instead of the story form.
            Armature("出场").DispatchFrameEvent("goin1");
            Engine.Frame();
            // The chapter opens on the crime scene; the stage's end brings the story back.
            Assert.False(Shown(Story));
            // Sealing the entrance, closing the stage UI, then TextStage and EndStage walk the
            // stage to its end, which hands control back to the story dialogue.
            Live<StageEntrancePanel>(PopUp + "StageEntrancePanel(Clone)").Seal();
            Live<StageUIPanel>(PopUp + "StageUIPanel(Clone)").Close();
            Live<FixedForm>("Canvas(Clone)/Fixed/FixedForm(Clone)").TextStage();
            Engine.Frame();
            Live<Proscenium>(PopUp + "Proscenium(Clone)").EndStage();
            Engine.Frame();
            Assert.Equal("今天剧团寄来了一封信。", Line());
            Next();
            Assert.Equal("喵？信封上有花瓣的味道。", Line());
            Next();
            // Fifteen frames let the letter appear on the story stage before its text is read.
            Engine.Frames(15);
            Assert.True(Shown(Story + "/StoryStage/letter(Clone)"));
            Assert.StartsWith("亲爱的邮差", Live<Text>(Story + "/StoryStage/letter(Clone)/Scroll/Content").text);

            Click("StoryStage/letter(Clone)/Close");
            Engine.Frames(15);
            // Frame event "6" on the postman armature brings up the next line and the choice
            // buttons.
            Armature("StoryStage/邮差").DispatchFrameEvent("6");
            Engine.Frame();
            Assert.Equal("这封信该怎么处理呢？", Line());
            Assert.Equal("先收进抽屉", Live<Text>(Story + "/StoryStage/choose(Clone)/Choose1/Text").text);
            Click("StoryStage/choose(Clone)/Choose1");
            Assert.Equal("喵～听你的。", Line());
            Next();
            Armature("出场").DispatchFrameEvent("goin1");
            Engine.Frame();
            Assert.False(Shown(Story));
            Assert.Single(plot2);
            PlayerData player = GameData.GetData<PlayerData>();
            // After the first part, the choice taken is saved, along with the story just played
            // and the one to play next.
            Assert.Equal(new[] { "先收进抽屉", "黑天鹅之死2", "因为长得好所以当主角对话2" }, new[] { player.choose, player.lastStoryName, player.storyName });

            // The second LookPlot plays the branch picked by the saved choice; PlayThrough returns
            // its lines in order.
            LookPlot();
            Assert.Equal(new[] { "信在抽屉里躺了一个春天。", "等到花开的时候再拿出来读吧。" }, PlayThrough());
            Assert.True(Earned("黑天鹅之死2"));
            StoryDataComponent record = GameData.GetData<StoryProcessData>().StoryDatas.Single();
            Assert.Equal(("黑天鹅之死2", "先收进抽屉", true), (record.storyName, record.chooseName, record.result));
            // The saved choice is cleared once the branch has been recorded in StoryProcessData
            // with a true result.
            Assert.True(string.IsNullOrEmpty(player.choose));
        }

        [Fact]
        public void Team_EachMemberTalksInTurn_LetterAfterTheLastLine_CloseResets()
        {
            GameObject go = Prefab("UIPrefab/TeamWindow", "TeamWindow", typeof(TeamWindow));
            go.GetComponent<TeamWindow>().letterObj = Child(go, "Letter");
            go.GetComponent<TeamWindow>().letterObj.SetActive(false);
            // Two members, each with the DB, diolog/Text and job/Sprite nodes TeamMenber uses;
            // only the second one carries the letter.
            foreach (string name in new[] { "策划", "程序" })
            {
                GameObject member = Child(go, name);
                Child(member, "DB", typeof(UnityArmatureComponent));
                Child(Child(member, "diolog", typeof(Animator)), "Text", typeof(Text));
                Child(Child(member, "job"), "Sprite", typeof(UnityArmatureComponent));
                member.AddComponent<TeamMenber>().isLetter = name == "程序";
            }
            UIManager.GetInstance().ShowUIForms("TeamWindow");
            Engine.Frame();
            const string team = PopUp + "TeamWindow(Clone)";
            TeamMenber planner = Live<TeamMenber>(team + "/策划"), coder = Live<TeamMenber>(team + "/程序");

            // Each Play shows the member's next line, so the second call shows the planner's
            // second line.
            planner.Play();
            planner.Play();
            Assert.Equal("猫是我每天的灵感来源。", Live<Text>(team + "/策划/diolog/Text").text);
            // When another member speaks, the planner's dialogue is hidden.
            coder.Play();
            Assert.False(planner.IsDiologActive);
            Assert.Equal("我负责让信纸翻起来。", Live<Text>(team + "/程序/diolog/Text").text);
            coder.Play();
            Assert.False(Shown(team + "/Letter"));
            // The letter appears only on the call after the letter member's last line, the third
            // Play here; the second Play still shows dialogue.
            coder.Play();
            Assert.True(Shown(team + "/Letter"));

            // Closing resets each member's line position, so after reopening the planner starts
            // again from the first line.
            Live<TeamWindow>(team).CloseWindow();
            UIManager.GetInstance().ShowUIForms("TeamWindow");
            planner.Play();
            Assert.Equal("大家好，我负责想故事。", Live<Text>(team + "/策划/diolog/Text").text);
        }

        // ---------- TV scene ----------

        private static void TVPrefabs()
        {
            // Builds the node names and components the TV code finds by path. The content prefabs
            // are placed under Scroll/Viewport, as the Tap paths show, so the viewport is assigned
            // to the ScrollRect explicitly.
            GameObject panel = Prefab("UIPrefab/TVPanel", "TVPanel", typeof(TVPanel));
            Child(panel, "Frames");
            Child(panel, "RemoteControl", typeof(Image), typeof(Button));
            Child(panel, "RemoteControlBottom");

            GameObject remote = Prefab("TV/RemoteControlWindow", "RemoteControlWindow");
            GameObject channels = Child(remote, "channelButton");
            Child(channels, "CH1", typeof(Button));
            Child(channels, "CH2", typeof(Button));
            Child(remote, "bg", typeof(Image));
            Child(remote, "break", typeof(Button));
            Child(remote, "close", typeof(Button));

            GameObject list = Prefab("TV/ProgramList", "ProgramList");
            Child(list, "channelText", typeof(Text));
            GameObject scroll = Child(list, "Scroll", typeof(ScrollRect));
            scroll.GetComponent<ScrollRect>().viewport = Child(scroll, "Viewport", typeof(RectTransform)).GetComponent<RectTransform>();

            GameObject news = Prefab("TV/NewsContent", "NewsContent", typeof(RectTransform));
            Child(news, "News1", typeof(Image));
            Child(news, "News2", typeof(Image));
            Child(Prefab("TV/MiniGameContent", "MiniGameContent", typeof(RectTransform)), "Tetris", typeof(Image));

            GameObject frames = Prefab("TV/NewsFrames", "NewsFrames");
            Child(frames, "Text", typeof(Text));
            Child(frames, "cctv", typeof(UnityArmatureComponent));
            // The Tetris menu only needs to exist as a form to be opened.
            PlainForm("TetrisMenuPanel");
        }

        /// <summary>A channel button: snow for 300 ms, then the programme list.</summary>
        private static void Channel(string name)
        {
            // Pumps frames after the press until channelText reads the channel name: at most 80
            // rounds of 25 ms plus a frame, about 2 s. The ?. lets a null from Live count as not
            // ready yet.
            Live<Button>(PopUp + "TVPanel(Clone)/RemoteControlWindow(Clone)/channelButton/" + name).onClick.Invoke();
            const string list = PopUp + "TVPanel(Clone)/RemoteControlWindow(Clone)/ProgramList(Clone)/channelText";
            for (int i = 0; i < 80 && Live<Text>(list)?.text != name; i++)
            {
                Thread.Sleep(25);
                Engine.Frame();
            }
        }

        private static void Tap(string path)
        {
            GameObject go = GameObject.Find(path);
            // Sends pointer down then pointer up, each with a fresh event, then runs one frame so
            // the handlers' effects show before the caller asserts.
            ExecuteEvents.Execute(go, new PointerEventData(), ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(go, new PointerEventData(), ExecuteEvents.pointerUpHandler);
            Engine.Frame();
        }
    }
}
