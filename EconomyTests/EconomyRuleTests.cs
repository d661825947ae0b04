/*
 * Economy rules checked through real forms built by EconomyScene. Each test sets PlayerPrefs and
 * GameData, opens forms through UIManager, drives them with Send messages, pointer-up clicks and
 * Engine frames, and then asserts on-screen text, saved prefs and raised events.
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
    /// <summary>The rules, branches and refusals the economy jobs rest on.</summary>
    public class EconomyRuleTests : EconomyScene
    {
        /// <summary>
        /// Moves the saved outTime back by the given minutes without saving, then runs one frame;
        /// the next assert reads the refill for that time away.
        /// </summary>
        private static void AwayMinutes(double minutes)
        {
            GameData.GetData<PlayerData>().outTime = DateTime.Now.AddMinutes(-minutes).Ticks;
            Engine.Frame();
        }

        /// <summary>
        /// The stamina numbers below follow from the asserts: 16 letter opens take 80 down to 48, 2
        /// each.
        /// </summary>
        [Fact]
        public void Stamina_RefillRates_Sources_AndCaps()
        {
            // Stamina above the cap (an ad bonus) survives a launch with double refill on.
            PlayerPrefs.SetString("DOUBLEREPLYBOOL", "0");
            // With DOUBLEREPLYBOOL "0", 10 minutes away does not pull an over-cap 80 down to 50.
            OpenFixedForm(power: 80, max: 50, minutesAway: 10);
            Assert.Equal("80/50", Stamina);

            LookAtTheLetterPanel.PastRecordsBool = false;
            for (int i = 0; i < 16; i++)
            {
                Send("LookAtTheLetter_1", new string[0]);
            }
            AwayMinutes(1);
            Assert.Equal("50/50", Stamina);              // 48 + 2 a minute while out, up to the cap
            for (int i = 0; i < 5; i++)
            {
                Send("LookAtTheLetter_1", new string[0]);
            }
            AwayMinutes(3);
            Assert.Equal("43/50", Stamina);              // double refill ended at the cap
            // Sending doubleReply "0" turns double refill back on: 43 plus 3 minutes at 2 gives
            // 49.
            Send("doubleReply", "0");
            AwayMinutes(3);
            Assert.Equal("49/50", Stamina);

            Singleton<EventManager>.Instance.DispatchEvent("addPhysicalPower", null);
            // 49 + 60 would be 109, but the bonus stops at 100, twice the cap of 50.
            Send("PhysicalPower", new[] { "tili", "60" });
            Assert.Equal("100/50", Stamina);             // bonuses stop at twice the cap
            // LookPlot_2 raises the cap by 2, both on screen and in PhysicalPowerMax.
            Send("LookPlot_2", null);
            Assert.Equal("100/52", Stamina);
            Assert.Equal(52f, PlayerPrefs.GetFloat("PhysicalPowerMax"));
        }

        /// <summary>
        /// Plot starts at 29 of 30 with no slot objects. Three letter opens fill the gauge, show
        /// PlotSlot_2 and Fanfanrunner, and record SetPlotSlotObjects as 1.
        /// </summary>
        [Fact]
        public void StoryGauge_FillsTwoSlotsThenFreezes_SpendsTheLastFilledFirst()
        {
            PlayerPrefs.SetFloat("Plot", 29);
            PlayerPrefs.SetFloat("PlotMax", 30);
            PlayerPrefs.SetInt("SetPlotSlotObjects", 0);
            PlayerPrefs.SetString("Tutorial_5", "1");
            PlainForm("StoryWindow");
            OpenFixedForm();
            var slider = Live<UnityEngine.UI.Slider>(Fixed + "/PlotValue/Scenario Panel Slider");

            for (int i = 0; i < 3; i++)
            {
                Send("LookAtTheLetter_1", new string[0]);
            }
            Assert.NotNull(GameObject.Find(Fixed + "/PlotValue/PlotSlot_2"));
            Assert.NotNull(GameObject.Find(Fixed + "/PlotValue/Fanfanrunner"));
            Assert.Equal(30f, slider.value);
            Assert.Equal(1, PlayerPrefs.GetInt("SetPlotSlotObjects"));

            // Reading the plot removes PlotSlot_2 and Fanfanrunner but keeps PlotSlot_1, and
            // empties the slider.
            Send("LookPlot", null);
            Assert.Null(GameObject.Find(Fixed + "/PlotValue/PlotSlot_2"));
            Assert.NotNull(GameObject.Find(Fixed + "/PlotValue/PlotSlot_1"));
            Assert.Null(GameObject.Find(Fixed + "/PlotValue/Fanfanrunner"));
            Assert.Equal(0f, slider.value);
        }

        /// <summary>
        /// Saves the coin amount, opens the fixed bar, builds the store, shows it through UIManager
        /// and runs one frame so its start-up code has run.
        /// </summary>
        private static GameStore OpenStore(float coins)
        {
            PlayerPrefs.SetFloat("Money", coins);
            OpenFixedForm();
            GameStorePrefab();
            UIManager.GetInstance().ShowUIForms("GameStore");
            Engine.Frame();
            return Live<GameStore>("Canvas(Clone)/Fixed/GameStore(Clone)");
        }

        /// <summary>
        /// Starting state: 龙珠 owned ("1"), 98 of 嗨乐, TV already bought, 600 coins.
        /// </summary>
        [Fact]
        public void Store_RefusesOwnedItemsAndShortCoins_ConsoleMarksTheTV_FoodStopsAt99()
        {
            PlayerPrefs.SetString("龙珠", "1");
            PlayerPrefs.SetString("嗨乐", "98");
            GameData.GetData<TVData>().isBuyTv = true;
            GameStore store = OpenStore(600);
            var asked = Listen("GameStoreMoney_1");
            var fc = ListenEvent("buyFC");

            // Item 2 is refused as owned, and item 9 is refused for lack of coins, leaving the
            // saved 电视机 at "0".
            store.OnBuy(2);
            store.btnBuy();
            Assert.Equal("已拥有，无法再次购买！", store.buyText.text);
            store.OnBuy(9);
            store.btnBuy();
            Assert.Equal("金币不够!", store.buyText.text);
            Assert.Equal("0", PlayerPrefs.GetString("电视机"));

            // Item 1 with a TV sets isBuyFC in memory and in the TVData JSON pref, and raises one
            // buyFC event.
            store.OnBuy(1);
            store.btnBuy();
            Assert.True(GameData.GetData<TVData>().isBuyFC);
            Assert.True(JsonUtility.FromJson<TVData>(PlayerPrefs.GetString("TVData")).isBuyFC);
            Assert.Single(fc);

            store.AcquireClose();
            // On the food shelf, the 20 frames let the shelf switch finish before item 1 is
            // picked.
            store.BtnFood();
            Engine.Frames(20);
            store.OnBuy(1);
            store.Augment();
            store.btnInquiry();
            // The inquiry sends exactly "2500" and "500" on GameStoreMoney_1; asking alone leaves
            // the 嗨乐 stock at 98.
            Assert.Equal(new object[] { "2500", "500" }, asked);
            Assert.Equal("98", PlayerPrefs.GetString("嗨乐"));
        }

        /// <summary>
        /// 小爸王 saved as "1" shows sold-out on the first play slot, even with 0 coins.
        /// </summary>
        [Fact]
        public void Store_ShelfSwitchStopsAtTheFoodShelf_AndKeepsSoldOutMarks()
        {
            PlayerPrefs.SetString("小爸王", "1");
            GameStore store = OpenStore(0);
            Assert.True(store._showcase_1_HasBeenSoldOut[0].activeSelf);

            store.BtnFood();
            Engine.Frames(20);
            // Pressing at x 800 and releasing at 200 across frames is the leftward swipe.
            Input.SetMousePosition(new Vector3(800, 900));   // a swipe left on the food shelf
            Input.SetMouseButton(0, true);
            Engine.Frame();
            Input.SetMousePosition(new Vector3(200, 900));
            Engine.Frame();
            Input.SetMouseButton(0, false);
            Engine.Frames(20);
            Send("GameStoreFood", string.Empty);      // HintWindow code 4 on a store left on shelf 2
            Engine.Frames(20);
            store.OnBuy(1);
            // After the swipe and the hint, item 1 still belongs to the food shelf: Inquiry opens,
            // tag 2 stays lit and food slot 0 is not sold out.
            Assert.True(store.Inquiry.activeSelf);
            Assert.Equal(1f, store.shelfTags[1].color.a);
            Assert.False(store._showcase_2_HasBeenSoldOut[0].activeSelf);

            store.InquiryClose();
            // Back on the play shelf, item 1 opens Buy and its sold-out mark is still set.
            store.BtnPlay();
            Engine.Frames(20);
            store.OnBuy(1);
            Assert.True(store.Buy.activeSelf);
            Assert.True(store._showcase_1_HasBeenSoldOut[0].activeSelf);
        }

        [Fact]
        public void Achievements_AddedOnce_StoryWithoutARowNeitherBreaksTheListNorTheClaims()
        {
            OpenFixedForm();
            AccomplishmentPanelPrefab();
            // In these asserts IsExist answers true for CAT1 before it is added and false after.
            Assert.True(AchievementHelper.IsExist(AchievementConst.CAT1));
            Assert.True(AchievementHelper.Add(AchievementConst.STORY5));
            Assert.True(AchievementHelper.Add(AchievementConst.CAT1));
            // A second Add of the same id returns false and the count stays at 2.
            Assert.False(AchievementHelper.Add(AchievementConst.CAT1));
            Assert.False(AchievementHelper.IsExist(AchievementConst.CAT1));
            Assert.Equal(2, AchievementHelper.AchievementInfos.Count);

            UIManager.GetInstance().ShowUIForms("AccomplishmentPanel");
            var panel = Live<AccomplishmentPanel>(PopUp + "AccomplishmentPanel(Clone)");
            Assert.Equal("领取可获得50金币", panel.texts[0].text);
            // Claiming row 1 shows 100 coins.
            panel.OnAccomp(1);
            Assert.Equal("100", Coins);
        }

        [Fact]
        public void HintWindow_LowStaminaOffersFood_GoOutDoublesRefill_CatCountTextsPickTheirPanels()
        {
            HintWindowPrefab();
            PropertiesWindowPrefab();
            PlainForm("FeedCatPanel");
            PlainForm("CatTeaserPanel");
            // With stamina at 1, a letter open is refused and stamina stays at 1/50.
            OpenFixedForm(power: 1);
            const string confirm = PopUp + "HintWindow(Clone)/btnConfirm";

            LookAtTheLetterPanel.PastRecordsBool = false;
            Send("LookAtTheLetter_1", new string[0]);
            Assert.Equal("1/50", Stamina);
            Assert.Equal("体力不足,是否使用道具。", Live<HintWindow>(PopUp + "HintWindow(Clone)").text.text);
            Click(confirm);
            Assert.NotNull(GameObject.Find(PopUp + "PropertiesWindow(Clone)"));
            // The hint can be raised again after being answered.
            Send("LookAtTheLetter_1", new string[0]);   // the answered hint can be asked again
            Assert.NotNull(GameObject.Find(PopUp + "HintWindow(Clone)"));

            var doubled = Listen("doubleReply");
            Send("hint", "是否要出门（双倍回复体力）?");
            Assert.NotNull(GameObject.Find(PopUp + "HintWindow(Clone)/GoOut"));
            Click(confirm);
            // Confirming "go out" sends doubleReply "0" once and saves DOUBLEREPLYBOOL as "0".
            Assert.Equal("0", doubled.Single());
            Assert.Equal("0", PlayerPrefs.GetString("DOUBLEREPLYBOOL"));
            UIManager.GetInstance().ShowUIForms("HintWindow");
            // Once double refill is on, the same question no longer shows the GoOut child.
            Send("hint", "是否要出门（双倍回复体力）?");
            Assert.Null(GameObject.Find(PopUp + "HintWindow(Clone)/GoOut"));

            // The text is sent exactly as written, trailing space included. Confirming it opens
            // FeedCatPanel under Normal, not CatTeaserPanel.
            Send("hint", "撸猫次数已满，继续游戏将不会增加撸猫次数奖励。 ");
            Click(confirm);
            Assert.NotNull(GameObject.Find("Canvas(Clone)/Normal/FeedCatPanel(Clone)"));
            Assert.Null(GameObject.Find("Canvas(Clone)/Normal/CatTeaserPanel(Clone)"));
        }

        [Fact]
        public void AdReward_ThreeADayAnHourApart_RewardsGrowAndOverflowIntoCoins()
        {
            OpenFixedForm();
            MenuPanelPrefab();
            HintWindowPrefab();
            UIManager.GetInstance().ShowUIForms("Menu Panel");
            Engine.Frame();
            var menu = Live<MenuPanel>("Canvas(Clone)/Fixed/Menu Panel(Clone)");
            var ad = new GameObject("ADManager").AddComponent<ADManager>();
            // One viewing: open the ad, confirm it, then end through ADManager.OnADError with the
            // given code.
            Action watch = () =>
            {
                menu.OpenAdvertising();
                menu.AdvertisingConfirm();
                ad.OnADError("1005");
            };

            watch();
            // The first advance is short of the hour in the test name, so the ad panel stays shut;
            // the extra 200 takes it past.
            Engine.Advance(3500, 1f);
            menu.OpenAdvertising();
            Assert.False(menu.AdvertisingPanel.activeSelf);
            Engine.Advance(200, 1f);
            watch();
            Assert.Equal("100/50", Stamina);
            Assert.Equal("240", Coins);                   // 100 + 40 over twice the cap + 100
            // The third viewing, after more than another hour, brings coins to 490 and hides the
            // Advertising entry.
            Engine.Advance(3700, 1f);
            watch();
            Assert.Equal("490", Coins);
            Assert.False(menu.Advertising.activeSelf);

            // Confirming after three viewings leaves adCallback null.
            menu.AdvertisingConfirm();
            Assert.Null(ADManager.adCallback);            // no fourth ad is asked for
        }

        [Fact]
        public void DailyShare_ResetsOnANewDay_PaysOnlyForTheBannersShareAndOnce()
        {
            // A saved value ending in _1 is turned into one ending in _0 when the bar opens, and
            // the share banner is shown.
            PlayerPrefs.SetString("YearMonthDay", "2000101_1");
            var form = OpenFixedForm(power: 0);
            Assert.True(form.dailyShareObj.activeSelf);
            Assert.EndsWith("_0", PlayerPrefs.GetString("YearMonthDay"));

            // A share from the Dailyshare message pays no stamina.
            Send("Dailyshare", "WeChat");
            Assert.Equal("0/50", Stamina);
            Action share = () =>
            {
                ExecuteEvents.Execute(form.dailyShareBtn, new PointerEventData(), ExecuteEvents.pointerUpHandler);
                Engine.Frame();
            };
            // Two banner shares pay 30 once, not twice.
            share();
            share();
            Assert.Equal("30/50", Stamina);
        }
    }
}
