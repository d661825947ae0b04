/*
 * Tests the room's behaviour, one job per xUnit test, each on a freshly booted RoomScene. A test
 * seeds saved state through PlayerPrefs or GameData when it needs to, boots, then starts the job
 * with a tap, a dispatched event or a frame event sent straight to an armature. It then checks
 * what the scene shows, plays, saves or dispatches. Engine.Advance moves game time so that timers
 * and cooldowns pass without waiting. Listen is always called before the action, so it records the
 * dispatches the action causes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DemoProject;
using RoomUnit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>One test per room job, each from the tap or event that starts it.</summary>
    public class RoomJobs : RoomScene
    {
        [Fact]
        public void ReleaseAwayFromThePressedObjectIsNoClick()
        {
            Boot();
            GameObject calendar = Unit("Decorate/CalendaryUnit");
            GameObject bottom = calendar.transform.Find("bottom").gameObject;
            // Pressing the calendar shows its bottom. Releasing over the phone hides it and opens
            // neither the calendar's news nor the phone's messages, so a click needs the press and
            // release on the same object.
            Press(calendar);
            Assert.True(bottom.activeSelf);
            Release(Unit("Decorate/PhoneUnit"));
            Assert.False(bottom.activeSelf);
            Assert.False(Shown("BreakingNews"));
            Assert.False(Shown("MessageBoardPanel"));
            Assert.Empty(errors);
        }

        [Fact]
        public void TappingTheDozingCatOpensItsBubblesAndItStaysToReact()
        {
            Boot();
            GameObject cat = Unit("Biology/CatIdle");
            UnityEngine.Random.InitState(1);   // the tap's rolls: 0.25 (it stays), then the first reaction
            Tap(cat);
            // The tap opens the bubble panel, keeps the dozing cat in place instead of switching
            // to the sleeping cat, and plays "boom".
            Assert.True(Shown("CatBubblePanel"));
            Assert.True(cat.activeSelf);
            Assert.False(Unit("Biology/CatSleep").activeSelf);
            Assert.Equal("boom", Playing(cat));
            Assert.Empty(errors);
        }

        [Fact]
        public void PettingTheBeggingCatGivesStaminaAndTheTwoAchievements()
        {
            Boot();
            // Listening before the cat comes means every stamina dispatch from the petting is
            // counted.
            var stamina = Listen("addPhysicalPower");
            GameObject cat = BeggingCat();
            Assert.True(Shown("BeginnerGuidance_Cat"));
            Assert.False(Shown("CoverPanel"));
            // Its close button: the first stroke is given for the player.
            GameObject.Find("Canvas(Clone)/PopUp/BeginnerGuidance_Cat(Clone)").GetComponent<BeginnerGuidance_Cat>().Close();
            // Fifty-nine taps, plus the stroke given when the guide closes, make the 60 dispatches
            // checked below.
            for (int i = 1; i < 60; i++)
            {
                Tap(cat);
            }
            Assert.Equal(60, stamina.Count);
            // Petting writes the FTC key and saves both achievement names into AchievementData.
            Assert.True(PlayerPrefs.HasKey("FTC"));
            string saved = PlayerPrefs.GetString("AchievementData");
            Assert.Contains("撸猫大师", saved);
            Assert.Contains("黄金手指", saved);

            // After three loop ends the banner appears playing "one_1" and CoverPanel opens.
            EndBegging(cat, 3);
            GameObject banner = Unit("Achievement/AchievementUnit");
            Assert.True(banner.activeSelf);
            Assert.Equal("one_1", Playing(banner));
            Assert.True(Shown("CoverPanel"));
            Assert.Empty(errors);
        }

        [Fact]
        public void TheDoorLetsTheCharacterOutAndBackWithATapCooldown()
        {
            // Stamina is seeded at 40 of 100 before boot.
            PlayerPrefs.SetFloat("PhysicalPowerMax", 100);
            PlayerPrefs.SetFloat("PhysicalPower", 40);
            Boot();
            GameObject door = Unit("Decorate/DoorUnit");
            GameObject role = Unit("Biology/RoleUnit");
            Send("showRole");
            Arm(door).DispatchFrameEvent("close2");   // the closing played at start

            // Going out asks first: the tap opens the hint window with this question.
            Tap(door);
            Assert.Equal("是否要出门（双倍回复体力）?", GameObject.Find("Canvas(Clone)/PopUp/HintWindow(Clone)/Text").GetComponent<Text>().text);
            // Listening starts before Confirm, so read[0] comes from the confirm.
            var read = Listen("roleRead");
            Confirm();
            Assert.Equal("open", Playing(door));
            Assert.Equal("boom", Playing(Unit("Biology/CatIdle")));
            // The open1 then close2 frame events finish the door's cycle. Only after them is the
            // character hidden and CatWork playing "looksix".
            Arm(door).DispatchFrameEvent("open1");
            Arm(door).DispatchFrameEvent("close2");
            Assert.False(role.activeSelf);
            Assert.Equal("looksix", Playing(Unit("Biology/CatWork")));

            Tap(door);   // within 4 s of the last tap: nothing
            Assert.Single(read);
            // After 4.1 s the 4 s cooldown has passed. Coming back needs no confirm: the tap alone
            // dispatches roleRead with true.
            Engine.Advance(4.1f);
            Tap(door);
            Assert.Equal(2, read.Count);
            Assert.True(((UnitEventClass<bool>)read[1]).Value);
            Assert.Equal("jump", Playing(Unit("Biology/CatWork")));
            Arm(door).DispatchFrameEvent("open1");
            Arm(door).DispatchFrameEvent("close2");
            // Once the door closes, the character is shown again and back in RoleState.Room.
            Assert.True(role.activeSelf);
            Assert.Equal(RoleState.Room, role.GetComponent<RoleUnit>().State);
            Assert.Empty(errors);
        }

        [Fact]
        public void TheRadioPlaysAChannelUntilTappedAgain()
        {
            Boot();
            GameObject radio = Unit("Decorate/RadioUnit");
            // Every radio on/off change dispatches "RadioUnit" with a bool.
            var talk = Listen("RadioUnit");
            Tap(radio);
            Engine.Advance(1.1f);   // the switching sound, then a channel
            Assert.NotEqual("BGM", Bgm);
            Assert.True(((UnitEventClass<bool>)Assert.Single(talk)).Value);
            Assert.Equal("xia_skr", Playing(Unit("Biology/RoleUnit")));
            // A second tap while the channel plays stops it at once: the music returns to BGM and
            // talk[1] is false.
            Tap(radio);
            Assert.Equal("BGM", Bgm);
            Assert.False(((UnitEventClass<bool>)talk[1]).Value);
            Tap(radio);
            Engine.Advance(2.2f);   // this channel plays to its end
            Assert.Equal("BGM", Bgm);
            // talk[3] is the dispatch sent when the third tap's channel ends on its own.
            Assert.False(((UnitEventClass<bool>)talk[3]).Value);
            Assert.Equal("xia_gay", Playing(Unit("Biology/RoleUnit")));
            Assert.Empty(errors);
        }

        [Fact]
        public void TheLuckyCatPaysItsCoinsAfterAnAbsence()
        {
            // The lucky cat is saved as owned and the last exit as 30 minutes ago, before boot
            // reads them.
            GameData.GetData<PlayerData>().isCatFortune = true;
            GameData.GetData<PlayerData>().outTime = DateTime.Now.AddMinutes(-30).Ticks;
            GameData.SaveData(typeof(PlayerData));
            Boot();
            GameObject lucky = gm.transform.Find("UnitManager/Decorate/CatFortune(Clone)").gameObject;
            Engine.Frame();
            // After the absence, the first frame after load sets it playing "skrrr".
            Assert.Equal("skrrr", Playing(lucky));
            var coins = Listen("coin");
            Tap(lucky);
            Engine.Advance(11f);
            // The coins are looked up among the children of the lucky cat's parent, the Decorate
            // folder.
            var paid = new List<AwardCoin>(lucky.transform.parent.GetComponentsInChildren<AwardCoin>());
            Assert.Equal(20, paid.Count);
            foreach (AwardCoin coin in paid)
            {
                // Each coin's "money2" frame event sends one "coin" dispatch, 20 in all.
                Arm(coin.gameObject).DispatchFrameEvent("money2");
            }
            Assert.Equal(20, coins.Count);
            Assert.Empty(errors);
        }

        [Fact]
        public void ABoughtTvIsSavedAndATapOpensTheTvPanel()
        {
            Boot();
            Send("buyTV");
            // "buyTV" sets isBuyTv and saves TVData to PlayerPrefs as JSON.
            Assert.True(GameData.GetData<TVData>().isBuyTv);
            Assert.Contains("\"isBuyTv\":true", PlayerPrefs.GetString("TVData"));
            GameObject tv = gm.transform.Find("UnitManager/Decorate/TV(Clone)").gameObject;
            GameObject screen = tv.transform.Find("电视机").gameObject;
            Assert.False(screen.activeSelf);
            Tap(tv);
            Assert.True(Shown("TVPanel"));
            // The screen is shown only while the TV panel is open; ClosePanel hides it again.
            Assert.True(screen.activeSelf);
            Assert.Equal("电视机", Playing(screen));
            GameObject.Find("Canvas(Clone)/PopUp/TVPanel(Clone)").GetComponent<TVPanel>().ClosePanel();
            Assert.False(screen.activeSelf);
            Assert.Empty(errors);
        }

        [Fact]
        public void TheCalendarShowsTheMonthAndATapOpensTheNews()
        {
            PlayerPrefs.SetString("Month", "08");
            Boot();
            var calendar = Unit("Decorate/CalendaryUnit").GetComponent<CalendaryUnit>();
            // The saved month "08" is read as its first digit on firstNumber and its second on
            // secondNumber.
            Assert.Equal("m0", calendar.firstNumber.sprite.name);
            Assert.Equal("m8", calendar.secondNumber.sprite.name);
            Tap(calendar.gameObject);
            Assert.True(Shown("BreakingNews"));
            // Joining errors puts any logged exceptions into the failure output.
            Assert.Equal("", string.Join("\n", errors));
        }

        [Fact]
        public void DraggingACollectedItemOntoTheShelfSavesIt_OutClearsIt_TapsAndEmptySlotsMoveNothing()
        {
            // These keys mark two items as collected before boot.
            PlayerPrefs.SetString("龙珠", "1");
            PlayerPrefs.SetString("精灵球", "1");
            Boot();
            var shelf = Unit("Decorate/CollectionUnit").GetComponent<CollectionUnit>();
            Tap(shelf.gameObject);
            GameObject form = GameObject.Find("Canvas(Clone)/PopUp/OtherShowcasePanel(Clone)");
            GameObject item = form.transform.Find("Scroll View/Content/龙珠").gameObject;
            GameObject slot3 = form.transform.Find("_3").gameObject;
            Assert.True(item.activeSelf);
            Drag(form, item, new Vector3(-2.5f, 3.4f));   // slot "_3"
            Assert.Equal("龙珠", shelf.nodes[2].sprite.name);
            Assert.Equal("龙珠", GameData.GetData<CollectionData>().collectionPropName[2]);
            Assert.Contains("龙珠", PlayerPrefs.GetString("CollectionData"));

            // A short tap on "_3", then another item dragged to "_5": "_3" keeps its item.
            ExecuteEvents.Execute(form, new PointerEventData { pointerEnter = slot3 }, ExecuteEvents.pointerDownHandler);
            // Pointer-down then pointer-up with no wait between them makes a short tap, which must
            // not move the slot's item.
            ExecuteEvents.Execute(form, new PointerEventData { pointerEnter = slot3 }, ExecuteEvents.pointerUpHandler);
            Drag(form, form.transform.Find("Scroll View/Content/精灵球").gameObject, new Vector3(-2.5f, 0f));
            // The per-slot ints read 1 for a filled slot and -1 for an empty one in these checks.
            Assert.Equal(1, PlayerPrefs.GetInt("_3"));
            Assert.Equal(1f, slot3.GetComponent<Image>().color.a);
            // Dragging the empty "_7" onto "_6" leaves "_6" empty.
            Drag(form, form.transform.Find("_7").gameObject, new Vector3(2.5f, 0f));   // empty "_7" to "_6"
            Assert.Equal(-1, PlayerPrefs.GetInt("_6"));

            Drag(form, slot3, new Vector3(8f, 0f));   // off the shelf
            // Dropping the item off the shelf clears the node's sprite, the saved collection and
            // the slot's flag.
            Assert.Null(shelf.nodes[2].sprite);
            Assert.DoesNotContain("龙珠", PlayerPrefs.GetString("CollectionData"));
            Assert.Equal(-1, PlayerPrefs.GetInt("_3"));
            Drag(form, slot3, new Vector3(2.5f, 0f));   // the emptied "_3" to "_6"
            Assert.Equal(-1, PlayerPrefs.GetInt("_6"));
            Assert.Empty(errors);
        }

        /// <summary>A long press on an item or slot, the pointer moved over a few frames to a world point, released.</summary>
        private static void Drag(GameObject form, GameObject from, Vector3 to)
        {
            // The button is held before pointer-down, and 0.6 s passes before any move, which
            // makes this a long press rather than the short tap above.
            Input.SetMouseButton(0, true);
            ExecuteEvents.Execute(form, new PointerEventData { pointerEnter = from }, ExecuteEvents.pointerDownHandler);
            Engine.Advance(0.6f);
            Vector3 start = Input.mousePosition, end = Camera.main.WorldToScreenPoint(to);
            // The pointer moves over four frames, from a quarter of the way to the full distance,
            // so the panel sees each step.
            for (int i = 1; i <= 4; i++)
            {
                Input.SetMousePosition(start + (end - start) * (i / 4f));
                Engine.Frame();
            }
            Input.SetMouseButton(0, false);
            ExecuteEvents.Execute(form, new PointerEventData { pointerEnter = from }, ExecuteEvents.pointerUpHandler);
            Engine.Frame();
        }

        [Fact]
        public void TheWorkbenchAndPhoneOpenLettersAndMessages()
        {
            Boot();
            // The workbench opens the letters panel and the phone opens the message board.
            Tap(Unit("Decorate/WorkbenchUnit"));
            Assert.True(Shown("LookAtTheLetterPanel"));
            Tap(Unit("Decorate/PhoneUnit"));
            Assert.True(Shown("MessageBoardPanel"));
            Assert.Empty(errors);
        }

        [Fact]
        public void TheSeasonDressesTheRoomAndTheWindowOpensAndShuts()
        {
            Boot();
            Send("season", Value(3));
            Assert.Equal(3, Season.season);
            // Season 3 is stored in Season.season and sets the character playing "dong_gay".
            Assert.Equal("dong_gay", Playing(Unit("Biology/RoleUnit")));
            Engine.Advance(2.1f);                      // two plays of the room music, then the street
            Assert.Equal("街道", Bgm);
            AudioSource music = UnitySingleton<AudioManager>.Instance.GetComponent<AudioSource>();
            float full = music.volume;
            GameObject window = Unit("Decorate/Season");
            // Shutting the window sets IsCloseWindow and halves the music volume; the second tap
            // restores both.
            Tap(window);
            Assert.True(UnitySingleton<AudioManager>.Instance.IsCloseWindow);
            Assert.Equal(full / 2, music.volume);
            Tap(window);
            Assert.False(UnitySingleton<AudioManager>.Instance.IsCloseWindow);
            Assert.Equal(full, music.volume);
            Assert.Empty(errors);
        }

        [Fact]
        public void InSeasonOneItRainsForTwentySecondsAfterEveryDryMinute()
        {
            PlayerPrefs.SetInt("Tips", 1);   // the tips were seen in an earlier run
            Boot();
            GameObject rain = GameObject.Find("Rain(Clone)");
            // Season 0 is sent first, so the switch into season 1 starts its rain timer from that
            // moment.
            Send("season", Value(0));
            Send("season", Value(1));
            Engine.Advance(59f);
            Assert.False(rain.activeSelf);
            // Dry until 59 s, raining by 61 s and dry again by 81 s.
            Engine.Advance(2f);
            Assert.True(rain.activeSelf);
            Engine.Advance(20f);
            Assert.False(rain.activeSelf);
            Assert.Empty(errors);
        }

        [Fact]
        public void APetalThatFadedOnTheSillFallsToItAgain()
        {
            Boot();
            // A trigger tagged Windowsill, 40 wide at y 2, for the petal to land on.
            var sill = new GameObject("sill") { tag = "Windowsill" };
            sill.AddComponent<BoxCollider2D>().isTrigger = true;
            sill.GetComponent<BoxCollider2D>().size = new Vector2(40f, 1f);
            sill.transform.position = new Vector3(0f, 2f, 0f);
            var point = Unit("Decorate/SeasonGenericPoint").GetComponent<SeasonGenericPoint>();
            point.obj.AddComponent<BoxCollider2D>();                    // the petal prefab's collider
            point.transform.localPosition = new Vector3(-3f, 8f, 0f);   // above the window
            Send("season", Value(0));
            Engine.Frame();
            Transform petal = point.flowerlist[0].transform;
            for (int i = 0; i < 3000 && petal.position.y > 3.5f; i++) Engine.Frame();   // it lands on the sill
            // The petal rises back above y 7 only by starting again from the point after resting
            // and fading on the sill.
            for (int i = 0; i < 3000 && petal.position.y < 7f; i++) Engine.Frame();     // rests, fades, starts again
            for (int i = 0; i < 900 && petal.position.y > 3.5f; i++) Engine.Frame();
            Assert.InRange(petal.position.y, 2f, 3.5f);
            Assert.Empty(errors);
        }

        [Fact]
        public void TheRoomMusicPlaysTwiceThenTheStreetAtHalfWhileTheWindowIsShut()
        {
            // Clips of 60 and 30 units make two room plays last 120 and one street play 30.
            Resources.Register("Audio/BGM", AudioClip.Create("BGM", 60));
            Resources.Register("Audio/街道", AudioClip.Create("街道", 30));
            Boot();
            var audio = UnitySingleton<AudioManager>.Instance;
            var music = audio.GetComponents<AudioSource>()[0];
            Assert.Equal("BGM", music.clip.name);
            // Asking for the clip already playing returns null and does not restart it.
            Assert.Null(audio.PlayBgmAudio("BGM"));   // already playing: not restarted
            Tap(Unit("Decorate/Season"));              // the window shuts
            Engine.Advance(119, 0.5f);
            Assert.Equal("BGM", music.clip.name);
            // The street plays at 121 s at half volume, since the window is shut. At 151 s the
            // room music is back at full volume, and at 271 s the cycle comes round again.
            Engine.Advance(2, 0.5f);
            Assert.Equal("街道", music.clip.name);
            Assert.Equal(0.5f, music.volume);
            Engine.Advance(30, 0.5f);
            Assert.Equal("BGM", music.clip.name);
            Assert.Equal(1f, music.volume);
            Assert.True(music.isPlaying);
            Engine.Advance(120, 0.5f);
            Assert.Equal("街道", music.clip.name);   // and round again

            // Seven overlapping effect plays get seven distinct sources, all playing, and none of
            // them is the music source.
            var played = Enumerable.Range(0, 7).Select(i => audio.PlayEffectAudio("主页所有UI点击声")).ToList();
            Assert.Equal(7, played.Distinct().Count());
            Assert.All(played, s => Assert.True(s.isPlaying));
            Assert.DoesNotContain(music, played);
            Assert.Empty(errors);
        }
    }
}
