/*
 * Checks the letter archive and story rules through the game's own forms. Each test saves
 * PlayerPrefs or registers text assets, builds the prefabs with the StoryScene helpers and opens
 * the forms. It then drives them with swipes, taps and sent events, and asserts on the shown texts
 * and on what was saved back. The letter tests read and write the saved place as the pair
 * FileNumber and _PageNnumber. The story tests play a chapter and check the player data and
 * achievement it leaves.
 */
using System.Threading.Tasks;
using BRARILIO;
using DemoProject;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The rules the letter archive and the story rest on.</summary>
    public class StoryRuleTests : StoryScene
    {
        [Fact]
        public void Letters_StepBackReachesPage0OfEachTable_ThenTheStartPrompt_ForFree()
        {
            // The saved place is page 1 of table 2, and the first assertion shows the panel opens
            // there on 路人甲.
            PlayerPrefs.SetInt("FileNumber", 2);
            PlayerPrefs.SetInt("_PageNnumber", 1);
            OpenFixedForm(10, 50);
            LetterPrefabs();
            OpenLetters();
            Assert.Equal("路人甲", LetterName);

            // One step back lands on page 0 of the same table and saves that place, so both values
            // read back as {0, 2}.
            PreviousPage();
            Assert.Equal("小鱼", LetterName);
            Assert.Equal(new[] { 0, 2 }, new[] { PlayerPrefs.GetInt("_PageNnumber"), PlayerPrefs.GetInt("FileNumber") });
            // This step back crosses into the previous table. Two more steps reach 小鱼 again, and
            // one past that shows the start prompt.
            PreviousPage();
            Assert.Equal("晴天", LetterName);
            PreviousPage();
            PreviousPage();
            Assert.Equal("小鱼", LetterName);
            PreviousPage();
            Assert.Equal("这是起始页，请点击送信！", LetterText);
            // Stamina still reads 10/50 after five steps back, so none of them was charged.
            Assert.Equal("10/50", Stamina);
        }

        [Fact]
        public void Letters_SavedPlaceBeyondTheTables_ResumesAtTheLastTableAndReadsOn()
        {
            // Table 5 lies beyond the tables, so the panel opens on 小鱼, the letter the test above
            // found at page 0 of table 2.
            PlayerPrefs.SetInt("FileNumber", 5);
            PlayerPrefs.SetInt("_PageNnumber", 2);
            OpenFixedForm(10, 50);
            LetterPrefabs();
            OpenLetters();
            Assert.Equal("小鱼", LetterName);

            // Reading on moves to page 1 and saves the place as table 2, not the table 5 that was
            // saved.
            NextPage();
            Assert.Equal("路人甲", LetterName);
            Assert.Equal(new[] { 1, 2 }, new[] { PlayerPrefs.GetInt("_PageNnumber"), PlayerPrefs.GetInt("FileNumber") });
        }

        [Fact]
        public void Letters_YearAndSeasonFollowTheLetterShown()
        {
            // Replaces web_content1 with two letters dated on either side of a year end. Year and
            // Month are stored as strings, and Season as an int.
            Resources.Register("web_content1", new TextAsset("{\"ConfigInfo\":[{\"name\":\"甲\",\"content\":\"a\",\"timer\":\"2008-12-24\"},{\"name\":\"乙\",\"content\":\"b\",\"timer\":\"2009-01-02\"}]}"));
            OpenFixedForm(10, 50);
            LetterPrefabs();
            OpenLetters();
            // The first letter's 2008-12-24 gives Year 2008, Month 12 and Season 3.
            Assert.Equal("2008/12/3", PlayerPrefs.GetString("Year") + "/" + PlayerPrefs.GetString("Month") + "/" + PlayerPrefs.GetInt("Season"));

            NextPage();
            Assert.Equal("乙", LetterName);
            // 2009-01-02 keeps the leading zero in Month 01 and gives Season 3 as well.
            Assert.Equal("2009/01/3", PlayerPrefs.GetString("Year") + "/" + PlayerPrefs.GetString("Month") + "/" + PlayerPrefs.GetInt("Season"));
        }

        /// <summary>The reading window as its prefab holds it: paper and flip-over texts, page and share buttons, the two sides.</summary>
        private static ReadLetterWindow OpenReadLetterWindow()
        {
            // LetterPrefabs sets the same Tutorial_2 flag before it builds its panel.
            PlayerPrefs.SetString("Tutorial_2", "1");
            GameObject go = Prefab("UIPrefab/ReadLetterWindow", "ReadLetterWindow", typeof(ReadLetterWindow));
            var w = go.GetComponent<ReadLetterWindow>();
            // Text0 to Text5 are mapped in order: the three paper texts first, then the three
            // flip-over texts.
            Text[] texts = Texts(go, "Text", 6);
            (w.LetterText, w.NameText, w.TimeText, w.flipOverLetterText, w.flipOverNameText, w.flipOverTimeText) = (texts[0], texts[1], texts[2], texts[3], texts[4], texts[5]);
            w.nextPageButton = Child(go, "Next", typeof(Button)).GetComponent<Button>();
            w.nextPageButton_2 = Child(go, "Next2", typeof(Button)).GetComponent<Button>();
            (w.WeChatMoments, w.WeChat, w.Microblog) = (Child(go, "WeChatMoments"), Child(go, "WeChat"), Child(go, "Microblog"));
            (w.PastRecords, w.PlayersLetters, w.flipOverObj, w.EditData) = (Child(go, "PastRecords"), Child(go, "PlayersLetters"), Child(go, "FlipOver"), Child(go, "EditData"));
            w.pastImage = Child(go, "Past", typeof(Image)).GetComponent<Image>();
            // Only the count of these sprite arrays matters here; they are named sprite0, sprite1
            // and so on.
            w.pastRecordsSprite = Sprites(2);
            w.closedFunction = Sprites(4);
            w.closedFunctionImages = new[] { Child(go, "Function0", typeof(Image)).GetComponent<Image>(), Child(go, "Function1", typeof(Image)).GetComponent<Image>() };
            UIManager.GetInstance().ShowUIForms("ReadLetterWindow");
            Engine.Frame();
            // The instance is found by its clone path under PopUp, so this lookup must come after
            // ShowUIForms and the frame.
            return Live<ReadLetterWindow>(PopUp + "ReadLetterWindow(Clone)");
        }

        [Fact]
        public void ReadingWindow_PastTheLastLetter_CloseStillSetsTheSeasonOfTheFurthestLetter()
        {
            PlayerPrefs.SetInt("FileNumber", 2);
            // The saved place and the furthest place read both point at page 2 of table 2.
            PlayerPrefs.SetInt("_PageNnumber", 2);
            PlayerPrefs.SetInt("_HistoryLargest_fileNumber", 2);
            PlayerPrefs.SetInt("_HistoryLargest_pageNnumber", 2);
            ReadLetterWindow window = OpenReadLetterWindow();
            Assert.Equal("阿树", window.NameText.text);

            // With nothing after page 2, the FlipConditions_5 event brings up the end-of-letters
            // message.
            Send("FlipConditions_5", null);
            Assert.Equal("您已看完目前版本的全部信件，敬请期待后续！", window.LetterText.text);
            window.Close();
            // November, the month of the furthest letter, also yields Season 3 here.
            Assert.Equal("2008/11/3", PlayerPrefs.GetString("Year") + "/" + PlayerPrefs.GetString("Month") + "/" + PlayerPrefs.GetInt("Season"));
        }

        [Fact]
        public void Story_LastChapterEarnsItsAchievement_ThenComingSoonPaysInsteadOfAStory()
        {
            // A branch entry, with no chapter name, follows the last chapter.
            Resources.Register("Story/CSV/StoryConfig", new TextAsset("{\"ConfigInfo\":[{\"name\":\"偷窃更需要好运气\",\"finish\":\"1\",\"choose\":\"\"},{\"name\":\"\",\"finish\":\"1\",\"choose\":\"交给团长\"}]}"));
            StoryPrefabs();
            PlainForm("ComingSoonPanel", typeof(ComingSoonPanel));
            // The values gathered here are compared to {"50"} at the end, after the second visit.
            var money = Listen("AccomplishmentMoney");
            PlayerData player = GameData.GetData<PlayerData>();
            player.storyName = "偷窃更需要好运气";

            LookPlot();
            Assert.Equal(new[] { "秋天晒的鱼干不见了……", "原来是被风吹到了窗沿上。喵～" }, PlayThrough());
            Assert.True(Earned("偷窃更需要好运气"));
            // After the last line, storyName becomes the word finish and finishStoryName keeps the
            // chapter.
            Assert.Equal(new[] { "finish", "偷窃更需要好运气" }, new[] { player.storyName, player.finishStoryName });

            // With storyName now finish, a second visit shows ComingSoonPanel instead of the story
            // window and pays 50 through AccomplishmentMoney.
            LookPlot();
            Assert.False(Shown(Story));
            Assert.True(Shown(PopUp + "ComingSoonPanel(Clone)"));
            Assert.Equal(new object[] { "50" }, money);
        }

        [Fact]
        public void Story_LastLineWithoutANewlineIsPlayed()
        {
            StoryPrefabs();
            // The last line has no trailing newline, yet both lines must come back from
            // PlayThrough.
            Resources.Register("Story/CSV/晚安", new TextAsset(",黑猫,,,,,\n0,黑猫,,喵～,,,\n0,黑猫,,晚安。,,,"));
            GameData.GetData<PlayerData>().storyName = "晚安";
            LookPlot();
            Assert.Equal(new[] { "喵～", "晚安。" }, PlayThrough());
        }

        [Fact]
        public void Story_RoleThatSteppedBackLeavesInTheReverseOutro_ThenTheWindowCloses()
        {
            StoryPrefabs();
            // Each line carries an r: event for 黑猫. The first steps in with 进场1 and the second
            // steps back with 后退1.
            Resources.Register("Story/CSV/后退", new TextAsset(",黑猫,,,,,\n0,黑猫,,喵～,,r:黑猫-进场1,\n0,黑猫,,我先退下了。,,r:黑猫-后退1,\n"));
            GameData.GetData<PlayerData>().storyName = "后退";
            LookPlot();
            // goin1 on the intro armature starts the dialog.
            Armature("出场").DispatchFrameEvent("goin1");
            Engine.Frame();
            Line();
            Next();
            Line();
            Next();

            // The reverse outro passes goin3, where the roles leave, before goin1.
            Assert.True(Task.Run(() => Armature("出场").DispatchFrameEvent("goin3")).Wait(5000));
            // The role that stepped back plays 后退1反出 as it leaves.
            Assert.Equal("后退1反出", Armature("StoryStage/黑猫").animation.lastAnimationName);
            // goin1 on the reversed outro closes the window.
            Armature("出场").DispatchFrameEvent("goin1");
            Engine.Frame();
            Assert.False(Shown(Story));
        }
    }
}
