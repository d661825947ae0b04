/*
 * Plays the feeding mini game against a hand-built Ammunition prefab and feeding form. Moving the
 * cat's trigger target into or out of the line of fire chooses a hit or a miss. Open builds the
 * room, the prefab and the form, shows the form and finds the live target. Fire then taps the fire
 * button and advances time for the shot to land. The tests follow the help, countdown, scoring,
 * lives, pause and game over, and check what closing restores in the room and in PlayerPrefs.
 */
using DemoProject;
using DragonBones;
using MiniGame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FeedCatTests : MiniGameTest
    {
        private FeedCatPanel panel;
        private Transform target;

        /// <summary>
        /// The room as the first scene holds it (GameManager loads it and listens for "miniGame"),
        /// the feeding form and the "MiniGame/Ammunition" prefab: the hand's food flies up at the cat,
        /// a wall behind the cat catches what misses.
        /// </summary>
        private RoomUnit.GameManager gameManager;

        private void Open()
        {
            // The GameManager is kept so its ActionManager can be read after the game closes.
            gameManager = Room();
            RoomAndFixedForms();

            var ammo = Prefab("MiniGame/Ammunition", "Ammunition", typeof(Ammunition));
            var a = ammo.GetComponent<Ammunition>();
            a.TargetAnimator = Part<Animator>(ammo, "Cat");
            var cat = Child(a.TargetAnimator.gameObject, "Target", typeof(BoxCollider2D));
            // The target sits 8 units up, below the wall at 12, so a straight shot reaches the cat
            // first.
            cat.transform.localPosition = new Vector3(0, 8, 0);
            cat.GetComponent<BoxCollider2D>().isTrigger = true;
            var wall = Child(ammo, "Miss", typeof(BoxCollider2D));
            wall.transform.localPosition = new Vector3(0, 12, 0);
            // The wall is 20 wide, so a shot that passes the cat still meets it and counts as a
            // miss.
            wall.GetComponent<BoxCollider2D>().size = new Vector2(20, 1);
            wall.GetComponent<BoxCollider2D>().isTrigger = true;
            a.sprites = new[] { Child(ammo, "Food"), Child(ammo, "NoFood") };
            a.GoldEffectArm = Part<UnityArmatureComponent>(ammo, "CatArmature");
            a.shou = Part<UnityArmatureComponent>(ammo, "Hand");
            a.initialObj = Child(ammo, "Start");
            a.lianTeXiao = Child(ammo, "LianEffect");
            a.qiangTeXiao = Child(ammo, "WallEffect");
            a.catFootsteps = Child(ammo, "Footsteps");
            a.effets = Child(ammo, "FireEffect");
            Child(Child(ammo, "GameObject"), "New Sprite", typeof(CatFeed), typeof(BoxCollider2D));

            panel = Form<FeedCatPanel>("FeedCatPanel");
            var go = panel.gameObject;
            panel.button = Child(go, "Fire");
            panel.FeedDegreeSlider = Part<Slider>(go, "FeedDegree");
            panel.LifeObjects = new[] { Child(go, "Life1"), Child(go, "Life2"), Child(go, "Life3") };
            panel.GameOver = Child(go, "GameOver");
            panel.Text = Part<Text>(go, "CountDown");
            // The countdown text starts at 3.
            panel.Text.text = "3";
            panel.levelText = Part<Text>(go, "Level");
            panel.buttonText = Part<Text>(go, "ButtonText");
            panel.gameOverText = Part<Text>(go, "GameOverText");
            panel.texiao = Child(go, "SliderEffect");
            panel.panel = Child(go, "Help");

            BRARILIO.UIManager.GetInstance().ShowUIForms("FeedCatPanel");
            // The panel is fetched from the live clone that was shown, and the target is found
            // under the room's Ammunition clone.
            panel = Live<FeedCatPanel>();
            target = GameObject.Find("GameManager/MiniGame/Ammunition(Clone)/Cat/Target").transform;
            Engine.Frame();
        }

        /// <summary>
        /// Counts the life icons still active and compares the count with n.
        /// </summary>
        private bool Lives(int n) => System.Array.FindAll(panel.LifeObjects, l => l.activeSelf).Length == n;

        /// <summary>Fires once; the cat stands in the line of fire or beside it.</summary>
        private void Fire(bool atTheCat)
        {
            // Only the target's x changes: 0 puts it in the line of fire, 5 puts it beside it.
            target.localPosition = new Vector3(atTheCat ? 0 : 5, 8, 0);
            Tap(panel.button);
            Engine.Advance(1f);   // the flight, and the cat's half second of eating
        }

        [Fact]
        public void FeedTheCat_FirstRunHelp_CountdownFireHitMissAndClose()
        {
            Open();
            var room = GameObject.Find("GameManager/Room");
            Assert.Null(room);                     // hidden while the game plays
            Assert.True(panel.panel.activeSelf);   // first run: the help waits
            // Four seconds pass with the help open, longer than the countdown needs, so a shot
            // here shows the countdown waits for the help.
            Engine.Advance(4f);
            Fire(atTheCat: true);                  // the countdown has not run: no shot
            Assert.Equal(0, panel.FeedDegreeSlider.value);

            panel.panelTutorial();
            // 1.5 seconds after the help closes the countdown reads 2; 2 more seconds empty the
            // text and set the cat's anim parameter to 1.
            Engine.Advance(1.5f);
            Assert.Equal("2", panel.Text.text);
            Engine.Advance(2f);
            Assert.Equal("", panel.Text.text);
            var ammo = Live<Ammunition>();
            Assert.Equal(1, ammo.TargetAnimator.GetInteger("anim"));

            Fire(atTheCat: true);
            Assert.Equal(1, panel.FeedDegreeSlider.value);
            // A hit raises the slider by 1 and switches the cat's anim parameter to 2 while it
            // eats.
            Assert.Equal(2, ammo.TargetAnimator.GetInteger("anim"));
            Fire(atTheCat: false);
            Assert.True(Lives(2));

            panel.Close();
            Engine.Frame();
            Assert.True(GameObject.Find("GameManager/Room").activeSelf);
            // The private _isUIOpen field is read by reflection; false means the room's action
            // manager takes input again.
            Assert.False((bool)typeof(RoomUnit.ActionManager).GetField("_isUIOpen", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(gameManager.ActionManager)); // the cat may come again
            Assert.Null(Live<Ammunition>());
            // Fewer than ten hits were scored, so no cat touch was stored.
            Assert.Equal(0, PlayerPrefs.GetInt("RolledCatNumber"));
            Assert.True(PlayerPrefs.HasKey("FeedCatPanel_Tutorial"));
        }

        [Fact]
        public void TenHitsStoreOneCatTouch_UpToTen()
        {
            PlayerPrefs.SetString("FeedCatPanel_Tutorial", "");
            // Starting from 8, thirty hits would earn three touches, but the stored count stops at
            // 10.
            PlayerPrefs.SetInt("RolledCatNumber", 8);
            Open();
            Assert.False(panel.panel.activeSelf);   // help seen: the countdown runs at once
            // With the help already seen, 3.5 seconds covers the whole countdown.
            Engine.Advance(3.5f);
            for (int i = 0; i < 30; i++) Fire(atTheCat: true);
            Assert.Equal(10, PlayerPrefs.GetInt("RolledCatNumber"));
            // Hits never cost a life.
            Assert.True(Lives(3));
        }

        [Fact]
        public void MissesTakeLives_ThenGameOver_PauseHoldsTheGame_AndAgainRefills()
        {
            PlayerPrefs.SetString("FeedCatPanel_Tutorial", "");
            Open();
            panel.Pause();                          // refused during the countdown
            Assert.Equal(1, Time.timeScale);
            Engine.Advance(3.5f);

            panel.Pause();
            Assert.Equal(0, Time.timeScale);
            Assert.Equal("继续", panel.buttonText.text);
            Tap(panel.button);                      // no shot while paused
            panel.InOneTime();
            Assert.Equal(1, Time.timeScale);
            Assert.False(panel.GameOver.activeSelf);
            Assert.True(Lives(3));

            // Three misses empty the lives, but the game ends only on the fourth miss.
            for (int i = 0; i < 3; i++) Fire(atTheCat: false);
            Assert.True(Lives(0));
            Assert.False(panel.GameOver.activeSelf);
            Fire(atTheCat: false);
            Assert.True(panel.GameOver.activeSelf);
            Assert.Equal("再来一次", panel.buttonText.text);
            Fire(atTheCat: true);                   // no shot while the popup is up
            Assert.Equal(0, panel.FeedDegreeSlider.value);

            // The same InOneTime that resumes from pause also restarts after game over, refilling
            // the lives and resetting the countdown to 3.
            panel.InOneTime();
            Engine.Frame();
            Assert.True(Lives(3));
            Assert.Equal("3", panel.Text.text);
        }
    }
}
