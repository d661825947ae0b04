/*
 * Boots the room scene and checks the rules its units follow. It uses the RoomScene helpers to
 * send messages, press and tap units, read private fields and see which animation plays. Each test
 * stores PlayerPrefs or saved data before Boot. Each ends by asserting that the errors list is
 * empty.
 */
using System;
using System.Reflection;
using System.Threading;
using DemoProject;
using RoomUnit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The rules and branches the room's jobs rest on.</summary>
    public class RoomRules : RoomScene
    {
        [Fact]
        public void TapsAreGatedByBeginTutorialPopUpsAndPetting()
        {
            PlayerPrefs.SetString("FTC", "");
            Boot();
            GameObject calendar = Unit("Decorate/CalendaryUnit");
            GameObject bottom = calendar.transform.Find("bottom").gameObject;

            // While the tutorial message is true, a press on the calendar shows nothing.
            Send("tutorial", Value(true));
            Press(calendar);
            Assert.False(bottom.activeSelf);
            Release(calendar);
            Send("tutorial", Value(false));

            Press(calendar);
            Send("openPanel", Value(false));   // a pop-up opens while pressed: the press is dropped
            Send("openPanel", Value(true));
            Release(calendar);
            // After the dropped press, the release opens no news panel.
            Assert.False(Shown("BreakingNews"));

            GameObject cat = BeggingCat();
            Tap(cat);                           // petting starts: only the begging cat takes presses
            Tap(Unit("Decorate/PhoneUnit"));
            Assert.False(Shown("MessageBoardPanel"));
            // The phone tap in between reached neither the phone nor the cat, so clickCount stays
            // 1.
            Assert.Equal(1, Field<int>(cat.GetComponent<CatCoquetry>(), "clickCount"));
            Tap(cat);
            Assert.Equal(2, Field<int>(cat.GetComponent<CatCoquetry>(), "clickCount"));
            Assert.Empty(errors);
        }

        [Fact]
        public void TheBubblesFollowWhatThePlayerOwnsAndAStoredTouchBringsTheCat()
        {
            PlayerPrefs.SetString("FTC", "");
            PlayerPrefs.SetInt("RolledCatNumber", 2);
            PlayerPrefs.SetString("逗猫棒", "1");
            Boot();
            GameObject cat = BeggingCat();
            SetField(gm.ActionManager, "_millisecondsDelay", 60000);   // the next visit is a minute away
            EndBegging(cat, 2);                 // an earlier visit, left alone
            Engine.Advance(1f);
            // One second after the begging ends, the cat has left.
            Assert.False(cat.activeSelf);

            Tap(Unit("Biology/CatIdle"));
            GameObject panel = GameObject.Find("Canvas(Clone)/PopUp/CatBubblePanel(Clone)");
            var bubbles = panel.GetComponentsInChildren<Button>();
            // The opening animation's events fill the bubbles: teaser first, then the stored touches.
            MethodInfo animatorEvent = typeof(CatBubblePanel).GetMethod("AnimatorEvent", BindingFlags.Instance | BindingFlags.NonPublic);
            for (int i = 1; i <= 3; i++)
            {
                // Events 1 to 3 are raised by reflection, in the order the clip would raise them.
                animatorEvent.Invoke(panel.GetComponent<CatBubblePanel>(), new object[] { i });
            }
            Assert.Equal("bubble4", bubbles[1].image.sprite.name);
            Assert.Equal("bubble0", bubbles[2].image.sprite.name);
            // The touch bubble shows the stored count of 2 from RolledCatNumber.
            Assert.Equal("2", bubbles[2].GetComponentInChildren<Text>().text);

            bubbles[2].onClick.Invoke();
            // Using a stored touch lowers RolledCatNumber from 2 to 1 and brings the cat back
            // begging.
            Assert.Equal(1, PlayerPrefs.GetInt("RolledCatNumber"));
            Assert.True(cat.activeSelf);
            Assert.Equal("qiufuck", Playing(cat));
            Assert.Empty(errors);
        }

        [Fact]
        public void ACatLeftAloneBegsAgainAfterTheNextWait()
        {
            PlayerPrefs.SetString("FTC", "");
            Boot();
            GameObject cat = BeggingCat();
            EndBegging(cat, 2);
            Assert.False(cat.activeSelf);
            // Waits up to 2000 frames of at least 5 ms each, about ten seconds or more, for the
            // cat to return.
            for (int i = 0; i < 2000 && !cat.activeSelf; i++)
            {
                Thread.Sleep(5);
                Engine.Frame();
            }
            Assert.True(cat.activeSelf);
            Assert.Empty(errors);
        }

        [Fact]
        public void AStrokeUnderwayPlaysOutWhenTheBeggingEnds()
        {
            PlayerPrefs.SetString("FTC", "");
            Boot();
            GameObject cat = BeggingCat();
            Tap(cat);
            EndBegging(cat, 3);
            // The begging ends during the stroke, yet the role keeps its stroke animation and the
            // hand stays visible.
            Assert.Equal("xia_lu", Playing(Unit("Biology/RoleUnit")));
            Assert.True(Unit("Biology/Hand").activeSelf);
            Assert.Empty(errors);
        }

        [Fact]
        public void BannersFollowOneAnotherAndCollapseThenTouchComesBack()
        {
            PlayerPrefs.SetString("FTC", "");
            Boot();
            GameObject cat = BeggingCat();
            var banner = Unit("Achievement/AchievementUnit");
            // Two banners are queued before the petting ends; they play one after the other.
            banner.GetComponent<AchievementUnit>().AddQueue("撸猫大师");
            banner.GetComponent<AchievementUnit>().AddQueue("黄金手指");
            Tap(cat);
            EndBegging(cat, 3);
            Assert.True(Shown("CoverPanel"));

            // The armature's frame events drive the banner, so each stage is ended by dispatching
            // its end event by hand.
            Arm(banner).DispatchFrameEvent("one_1e");
            Assert.Equal("one_2", Playing(banner));
            Engine.Advance(3.1f);                      // nobody taps
            Assert.Equal("one_3", Playing(banner));
            Arm(banner).DispatchFrameEvent("one_3e");
            Assert.Equal("one_1", Playing(banner));   // the next banner

            Arm(banner).DispatchFrameEvent("one_1e");
            Engine.Advance(3.1f);
            Assert.Equal("one_3", Playing(banner));
            Arm(banner).DispatchFrameEvent("one_3e");
            Assert.False(banner.activeSelf);
            // After the last banner the cover panel is closed as well.
            Assert.False(Shown("CoverPanel"));

            Engine.Advance(0.9f);                      // petting is over: other objects answer again
            Tap(Unit("Decorate/PhoneUnit"));
            Assert.True(Shown("MessageBoardPanel"));
            Assert.Empty(errors);
        }

        [Fact]
        public void TheDoorHintFollowsStaminaAndTheCharacterFollowsSeasonAndSleep()
        {
            PlayerPrefs.SetFloat("PhysicalPowerMax", 100);
            PlayerPrefs.SetFloat("PhysicalPower", 50);
            Boot();
            Tap(Unit("Decorate/DoorUnit"));
            // With stamina at 50 of 100, the door shows this hint instead of sending the player
            // out.
            Assert.Equal("您现在体力充沛，\n晚点再出门玩吧！", GameObject.Find("Canvas(Clone)/PopUp/HintWindow(Clone)/Text").GetComponent<Text>().text);

            GameObject role = Unit("Biology/RoleUnit");
            Send("season", Value(0));
            // The role's animation changes with each season and sleep message; each message
            // changes only its own part.
            Assert.Equal("chun_gay", Playing(role));
            Send("sleep", Value(true));
            Assert.Equal("chun_sleep", Playing(role));
            Send("season", Value(2));
            Assert.Equal("qiu_sleep", Playing(role));
            Send("sleep", Value(false));
            Assert.Equal("qiu_gay", Playing(role));
            Assert.Empty(errors);
        }

        [Fact]
        public void ABoughtTapeIsAChannelOfTheRadio()
        {
            Boot();
            GameObject radio = Unit("Decorate/RadioUnit");
            Send("addRedioSource", Value("磁带周杰伦"));
            // The tape message stores the unlock in PlayerData.
            Assert.True(GameData.GetData<PlayerData>().unlockJay);
            UnityEngine.Random.InitState(8);           // the tap's roll: the last of the ten channels
            Tap(radio);
            Engine.Advance(1.1f);
            Assert.Equal("周杰伦收音机1", Bgm);
            Assert.Empty(errors);
        }

        [Fact]
        public void TheLuckyCatPaysOneToTenThenWaitsFiveMinutes()
        {
            GameData.GetData<PlayerData>().outTime = DateTime.Now.Ticks;   // back a moment ago
            GameData.SaveData(typeof(PlayerData));
            Boot();
            Send("showCatFortune");
            GameObject lucky = gm.transform.Find("UnitManager/Decorate/CatFortune(Clone)").gameObject;
            var fortune = lucky.GetComponent<CatFortune>();
            Engine.Frame();
            // Touch is off right after returning, so the first tap pays no coins.
            Assert.False(Field<bool>(fortune, "_isTouch"));
            Tap(lucky);
            Assert.Empty(lucky.transform.parent.GetComponentsInChildren<AwardCoin>());

            // Moving the last payout 5.1 minutes back passes the five-minute wait, and the cat
            // starts its animation.
            SetField(fortune, "_lastTicks", DateTime.Now.AddMinutes(-5.1).Ticks);
            Engine.Frame();
            Assert.Equal("skrrr", Playing(lucky));
            Tap(lucky);
            Engine.Advance(6f);
            int paid = lucky.transform.parent.GetComponentsInChildren<AwardCoin>().Length;
            // One payout drops between one and ten coins.
            Assert.InRange(paid, 1, 10);
            // Paying turns touch off again until the next wait.
            Assert.False(Field<bool>(fortune, "_isTouch"));

            // A pause of more than an hour (the app in the background) is still more than five minutes.
            SetField(fortune, "_lastTicks", DateTime.Now.AddMinutes(-62).Ticks);
            Engine.Frame();
            Assert.True(Field<bool>(fortune, "_isTouch"));
            Assert.Empty(errors);
        }

        [Fact]
        public void SavedShelfTvAndFanComeBackOnLoad()
        {
            GameData.GetData<CollectionData>().collectionPropName[4] = "龙珠";
            GameData.SaveData(typeof(CollectionData));
            PlayerPrefs.SetString("小爸王", "1");
            GameData.GetData<TVData>().isBuyTv = true;
            GameData.SaveData(typeof(TVData));
            Boot();
            // The saved prop name in slot 4 is shown as the sprite of node 4.
            Assert.Equal("龙珠", Unit("Decorate/CollectionUnit").GetComponent<CollectionUnit>().nodes[4].sprite.name);
            // Owning the item stored under that key marks the console as bought on load.
            Assert.True(GameData.GetData<TVData>().isBuyFC);
            Assert.NotNull(gm.transform.Find("UnitManager/Decorate/TV(Clone)"));
            GameObject fan = gm.transform.Find("UnitManager/Decorate/FC(Clone)").gameObject;
            Tap(fan);                                  // the fan answers no tap
            Assert.Empty(errors);
        }

        [Fact]
        public void ATvBoughtInOneRunIsInTheRoomOfTheNext()
        {
            Boot();
            Send("buyTV");                             // as the store sends it for a bought TV
            // NewRun and a second Boot start from saved data alone, so the TV must have been
            // stored by the first run.
            NewRun();
            Boot();
            Assert.NotNull(gm.transform.Find("UnitManager/Decorate/TV(Clone)"));
            Assert.Empty(errors);
        }
    }
}
