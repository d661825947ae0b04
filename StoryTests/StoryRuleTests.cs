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
            PlayerPrefs.SetInt("FileNumber", 2);
            PlayerPrefs.SetInt("_PageNnumber", 1);
            OpenFixedForm(10, 50);
            LetterPrefabs();
            OpenLetters();
            Assert.Equal("路人甲", LetterName);

            PreviousPage();
            Assert.Equal("小鱼", LetterName);
            Assert.Equal(new[] { 0, 2 }, new[] { PlayerPrefs.GetInt("_PageNnumber"), PlayerPrefs.GetInt("FileNumber") });
            PreviousPage();
            Assert.Equal("晴天", LetterName);
            PreviousPage();
            PreviousPage();
            Assert.Equal("小鱼", LetterName);
            PreviousPage();
            Assert.Equal("这是起始页，请点击送信！", LetterText);
            Assert.Equal("10/50", Stamina);
        }

        [Fact]
        public void Letters_SavedPlaceBeyondTheTables_ResumesAtTheLastTableAndReadsOn()
        {
            PlayerPrefs.SetInt("FileNumber", 5);
            PlayerPrefs.SetInt("_PageNnumber", 2);
            OpenFixedForm(10, 50);
            LetterPrefabs();
            OpenLetters();
            Assert.Equal("小鱼", LetterName);

            NextPage();
            Assert.Equal("路人甲", LetterName);
            Assert.Equal(new[] { 1, 2 }, new[] { PlayerPrefs.GetInt("_PageNnumber"), PlayerPrefs.GetInt("FileNumber") });
        }

        [Fact]
        public void Letters_YearAndSeasonFollowTheLetterShown()
        {
            Resources.Register("web_content1", new TextAsset("{\"ConfigInfo\":[{\"name\":\"甲\",\"content\":\"a\",\"timer\":\"2008-12-24\"},{\"name\":\"乙\",\"content\":\"b\",\"timer\":\"2009-01-02\"}]}"));
            OpenFixedForm(10, 50);
            LetterPrefabs();
            OpenLetters();
            Assert.Equal("2008/12/3", PlayerPrefs.GetString("Year") + "/" + PlayerPrefs.GetString("Month") + "/" + PlayerPrefs.GetInt("Season"));

            NextPage();
            Assert.Equal("乙", LetterName);
            Assert.Equal("2009/01/3", PlayerPrefs.GetString("Year") + "/" + PlayerPrefs.GetString("Month") + "/" + PlayerPrefs.GetInt("Season"));
        }

        [Fact]
        public void Story_LastChapterEarnsItsAchievement_ThenComingSoonPaysInsteadOfAStory()
        {
            StoryPrefabs();
            PlainForm("ComingSoonPanel", typeof(ComingSoonPanel));
            var money = Listen("AccomplishmentMoney");
            PlayerData player = GameData.GetData<PlayerData>();
            player.storyName = "偷窃更需要好运气";

            LookPlot();
            Assert.Equal(new[] { "秋天晒的鱼干不见了……", "原来是被风吹到了窗沿上。喵～" }, PlayThrough());
            Assert.True(Earned("偷窃更需要好运气"));
            Assert.Equal(new[] { "finish", "偷窃更需要好运气" }, new[] { player.storyName, player.finishStoryName });

            LookPlot();
            Assert.False(Shown(Story));
            Assert.True(Shown(PopUp + "ComingSoonPanel(Clone)"));
            Assert.Equal(new object[] { "50" }, money);
        }
    }
}
