/*
 * Drives the room's economy through its real forms, one test per feature: stamina, coins, the
 * story gauge, the store, achievements, the hint window, ad rewards and the daily share. Each test
 * builds only the forms it needs and opens the fixed room form. It then acts as the game would, by
 * sending messages, dispatching events, clicking or calling handlers. It checks both the text the
 * room shows and the values saved in PlayerPrefs. The expected amounts are exact strings built on
 * the form's starting values; the coin test shows those begin at 50 coins.
 */
using System;
using System.Linq;
using BRARILIO;
using DemoProject;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    /// <summary>One test per job of the room's economy, each started from its own entry.</summary>
    public class EconomyJobTests : EconomyScene
    {
        [Fact]
        public void Stamina_RefillsWhileAway_PaidLetterStepSpendsIt_ButtonOpensFood()
        {
            PropertiesWindowPrefab();
            // Five minutes away from a stored 10 bring the shown stamina to 15, still under the
            // maximum of 50.
            OpenFixedForm(power: 10, max: 50, minutesAway: 5);
            Assert.Equal("15/50", Stamina);

            // Clearing this static flag makes the next letter step a charged one, so it has to be
            // set before the message is sent.
            LookAtTheLetterPanel.PastRecordsBool = false;
            Send("LookAtTheLetter_1", new string[0]);
            // The step costs 2, taking 15 to 13, and the new value is written to the PhysicalPower
            // key at once, not only shown.
            Assert.Equal("13/50", Stamina);
            Assert.Equal(13f, PlayerPrefs.GetFloat("PhysicalPower"));

            Click(Fixed + "/btnPhysicalPower");
            Assert.True(GameObject.Find(PopUp + "PropertiesWindow(Clone)").activeInHierarchy);
        }

        [Fact]
        public void Coins_TheLuckyCatsCoinAddsOneAndIsSaved()
        {
            OpenFixedForm();

            // The coin event carries no payload; one coin is added to the starting 50, giving 51
            // on screen and in the Money key.
            Singleton<EventManager>.Instance.DispatchEvent("coin", null);
            Assert.Equal("51", Coins);
            Assert.Equal(51f, PlayerPrefs.GetFloat("Money"));
        }

        [Fact]
        public void StoryGauge_PaidReadingFillsASlot_LookPlotSpendsItAndOpensTheStory()
        {
            // The gauge starts full at 10 of 10, so a paid reading spills into a new slot rather
            // than topping up the bar.
            PlayerPrefs.SetFloat("Plot", 10);
            PlayerPrefs.SetFloat("PlotMax", 10);
            PlainForm("StoryWindow");
            OpenFixedForm();
            var story = Listen("story");

            Send("LookAtTheLetter_1", new string[0]);
            Assert.True(GameObject.Find(Fixed + "/PlotValue/PlotSlot_1") != null);
            // One added slot raises the slider's maximum to 30.
            Assert.Equal(30f, Live<UnityEngine.UI.Slider>(Fixed + "/PlotValue/Scenario Panel Slider").maxValue);

            Send("LookPlot", null);
            Assert.Null(GameObject.Find(Fixed + "/PlotValue/PlotSlot_1"));
            Assert.True(GameObject.Find("Canvas(Clone)/Normal/StoryWindow(Clone)").activeInHierarchy);
            // The second LookPlot finds no slot left, so a single recorded story event shows the
            // gauge is spent only once.
            Send("LookPlot", null);
            Assert.Single(story);
        }

        [Fact]
        public void Store_BuysAShelf1ItemOnceAndFoodByCount()
        {
            // The 1000 coins cover both purchases: shelf item 8 costs 300 (1000 to 700) and three
            // food items cost 150 (700 to 550), so 50 each.
            PlayerPrefs.SetFloat("Money", 1000);
            OpenFixedForm();
            GameStorePrefab();
            var fortune = ListenEvent("showCatFortune");
            UIManager.GetInstance().ShowUIForms("GameStore");
            Engine.Frame();
            var store = Live<GameStore>("Canvas(Clone)/Fixed/GameStore(Clone)");

            store.OnBuy(8);
            store.btnBuy();
            Assert.True(store.Acquire.activeSelf);
            // OnBuy takes a 1-based slot, so slot 8 is marked sold out at index 7 of the showcase
            // array.
            Assert.True(store._showcase_1_HasBeenSoldOut[7].activeSelf);
            Assert.Equal("1", PlayerPrefs.GetString("招财猫"));
            Assert.Single(fortune);
            Assert.Equal("700", Coins);
            Assert.Equal("700", store.moneyText.text);
            // The shelf item also grants 5 stamina, and the total may pass the maximum, showing
            // 55/50.
            Assert.Equal("55/50", Stamina);

            store.AcquireClose();
            store.BtnFood();
            Engine.Frames(20);
            store.OnBuy(1);
            // Each Augment raises the count from 1, so two calls buy 3, and the count is saved as
            // a string.
            store.Augment();
            store.Augment();
            store.btnInquiry();
            Assert.Equal("3", PlayerPrefs.GetString("嗨乐"));
            Assert.Equal("550", Coins);
        }

        [Fact]
        public void Achievement_ShownInThePanel_ClaimPaysOnceAndUpdatesTheRoomFrame()
        {
            OpenFixedForm();
            AccomplishmentPanelPrefab();
            var frame = ListenEvent("AchievementUnit");
            Assert.True(AchievementHelper.Add(AchievementConst.CAT2));

            UIManager.GetInstance().ShowUIForms("AccomplishmentPanel");
            var panel = Live<AccomplishmentPanel>(PopUp + "AccomplishmentPanel(Clone)");
            Assert.Equal("领取可获得100金币", panel.texts[1].text);

            // OnAccomp takes a 1-based index, so 2 claims the entry shown in texts[1]; it pays
            // 100, raising 50 to 150, and sends 2 as the AchievementUnit value.
            panel.OnAccomp(2);
            Assert.Equal("150", Coins);
            Assert.Equal("已领取", panel.buttonTexts[1].text);
            Assert.Equal(2, ((RoomUnit.UnitEventClass<int>)frame.Single()).Value);
            var saved = JsonUtility.FromJson<AchievementData>(PlayerPrefs.GetString("AchievementData"));
            Assert.Equal(AchievementStage.Get, saved.achievements.Single().achievementStage);

            // Time is moved on past any delay on the button, so an unchanged 150 after the second
            // claim comes from the saved Get stage.
            Engine.Advance(1.5f);
            panel.OnAccomp(2);
            Assert.Equal("150", Coins);
        }

        [Fact]
        public void HintWindow_GoToStoreHintOpensTheStoreOnTheFoodShelf()
        {
            OpenFixedForm();
            HintWindowPrefab();
            GameStorePrefab();
            UIManager.GetInstance().ShowUIForms("HintWindow");
            // The confirm button acts on the hint text it was sent, and this text is the
            // go-to-store hint.
            Send("hint", "道具不足,是否前往商城。");

            Click(PopUp + "HintWindow(Clone)/btnConfirm");
            Engine.Frames(20);
            Assert.Null(GameObject.Find(PopUp + "HintWindow(Clone)"));
            var store = Live<GameStore>("Canvas(Clone)/Fixed/GameStore(Clone)");
            store.OnBuy(1);
            // Inquiry opening on slot 1 shows the store came up on the food shelf.
            Assert.True(store.Inquiry.activeSelf);
        }

        [Fact]
        public void AdReward_SdkAnswer1005_PaysByTheDaysCountAndStartsTheWait()
        {
            OpenFixedForm();
            MenuPanelPrefab();
            HintWindowPrefab();
            UIManager.GetInstance().ShowUIForms("Menu Panel");
            Engine.Frame();
            var menu = Live<MenuPanel>("Canvas(Clone)/Fixed/Menu Panel(Clone)");
            var ad = new GameObject("ADManager").AddComponent<ADManager>();

            menu.OpenAdvertising();
            Assert.True(menu.AdvertisingPanel.activeSelf);
            menu.AdvertisingConfirm();
            // Code 1005 given to OnADError counts as a finished ad: stamina shows 80/50 and coins
            // rise from 50 to 100.
            ad.OnADError("1005");

            Assert.Equal(2, PlayerPrefs.GetInt("NumberOfAds"));
            Assert.Equal("80/50", Stamina);
            Assert.Equal("100", Coins);
            // Opening the ad again right after the reward is refused with a wait hint instead of
            // the panel.
            menu.OpenAdvertising();
            Assert.Equal("请过段时间在来领取奖励吧！", Live<HintWindow>(PopUp + "HintWindow(Clone)").text.text);
        }

        [Fact]
        public void DailyShare_AtZeroStaminaTheBannerShareGives30()
        {
            var form = OpenFixedForm(power: 0);
            Assert.True(form.dailyShareObj.activeSelf);

            // A press and a release are both sent, as a tap would deliver them, and a frame passes
            // before the checks.
            ExecuteEvents.Execute(form.dailyShareBtn, new PointerEventData(), ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(form.dailyShareBtn, new PointerEventData(), ExecuteEvents.pointerUpHandler);
            Engine.Frame();

            Assert.Equal("30/50", Stamina);
            // The saved date key ends in a share count of 1.
            Assert.EndsWith("_1", PlayerPrefs.GetString("YearMonthDay"));
            Assert.False(form.dailyShareObj.activeSelf);
        }
    }
}
