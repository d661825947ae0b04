/*
 * Exercises the room menu, the settings form and the first-run tutorial through forms built in
 * code. MenuPrefab and SetPanelPrefab wire the fields each form needs before it is shown. Forms
 * whose own behaviour is not under test are registered as plain BaseUIForm. Shown looks for a
 * form's clone under the canvas root or in one of its three layers, and that is how the tests tell
 * whether a button opened or closed a form.
 */
using System.Linq;
using BRARILIO;
using DemoProject;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The room's menu, the settings form with the sound it drives, and the first-run tutorial.</summary>
    public class MenuTests : MiniGameTest
    {
        private static UIManager UI => UIManager.GetInstance();

        /// <summary>"Menu Panel" as its prefab holds it: the ad button and the side menu.</summary>
        private static void MenuPrefab()
        {
            var menu = Form<MenuPanel>("Menu Panel");
            var go = menu.gameObject;
            var side = Child(go, "Side", typeof(Animator), typeof(MenuAnim));
            menu.anim = side.GetComponent<Animator>();
            var menuAnim = side.GetComponent<MenuAnim>();
            // MenuAnim is given the panel's own Animator, so both read and set a single anim
            // parameter.
            menuAnim.anim = menu.anim;
            menuAnim.menuBackGround = Part<Image>(side, "Background");
            menuAnim.sprites = new[] { new Sprite(), new Sprite() };
            menu.Advertising = Child(go, "Advertising");
            menu.AdvertisingPanel = Child(go, "AdvertisingPanel");
            menu.lizitiexiao = Child(go, "Sparkle");
            menu.guanGaoImage = Child(menu.Advertising, "AdButton", typeof(Image), typeof(Button)).GetComponent<Image>();
            menu.guanGaos = Enumerable.Range(0, 6).Select(i => new Sprite()).ToArray();
        }

        /// <summary>Forms the menu opens whose own work other tests cover.</summary>
        private static void PlainForms(params string[] names)
        {
            // Each name only needs a registered form so that ShowUIForms can find and open it.
            foreach (string name in names) Form<BaseUIForm>(name);
        }

        private static SetPanel SetPanelPrefab()
        {
            var set = Form<SetPanel>("SetPanel");
            set.music = Part<Slider>(set.gameObject, "Music");
            set.sound = Part<Slider>(set.gameObject, "Sound");
            return set;
        }

        /// <summary>
        /// GameObject.Find returns only active objects, so a form counts as shown when an active
        /// clone sits at the canvas root or under Normal, Fixed or PopUp.
        /// </summary>
        private static bool Shown(string form) => GameObject.Find("Canvas(Clone)/" + form + "(Clone)") != null
            || new[] { "Normal", "Fixed", "PopUp" }.Any(n => GameObject.Find("Canvas(Clone)/" + n + "/" + form + "(Clone)") != null);

        [Fact]
        public void Menu_SideMenuSlidesUnlessTouchIsOff_AndEachButtonOpensItsForm()
        {
            MenuPrefab();
            PlainForms("ScenarioPanel", "GameStore", "AccomplishmentPanel", "TeamWindow");
            SetPanelPrefab();
            UI.ShowUIForms("Menu Panel");
            Engine.Frame();
            var menu = Live<MenuPanel>();
            var side = Live<MenuAnim>();

            // While UITouchOff carries true, OnMenuAnim leaves anim at 0 and the menu does not
            // slide out.
            Singleton<EventManager>.Instance.DispatchEvent("UITouchOff", new RoomUnit.UnitEventClass<bool>().SetValue(true));
            side.OnMenuAnim();                       // the cat is being petted: the menu stays
            Assert.Equal(0, menu.anim.GetInteger("anim"));
            Singleton<EventManager>.Instance.DispatchEvent("UITouchOff", new RoomUnit.UnitEventClass<bool>().SetValue(false));
            side.OnMenuAnim();
            Assert.Equal(1, menu.anim.GetInteger("anim"));
            side.OnMenuStart();                      // animation event: the menu is out
            // Once OnMenuStart has marked the menu out, the same call slides it back, setting anim
            // to 0.
            side.OnMenuAnim();
            Assert.Equal(0, menu.anim.GetInteger("anim"));
            side.OnMenuEnd();
            // A MenuAnim message with value 1 opens the menu without its button.
            MessageCenter.SendMessage("MenuAnim", new KeyValuesUpdate("menuAnim", new[] { "menuAnim", "1" }));
            Assert.Equal(1, menu.anim.GetInteger("anim"));   // the room opens it too

            // Each pair is a menu button index and the form it opens, with index 4 not covered.
            // The side menu is opened before each press, and every press closes it again, back to
            // anim 0.
            foreach (var (button, form) in new[] { (1, "ScenarioPanel"), (2, "GameStore"), (3, "AccomplishmentPanel"), (5, "TeamWindow"), (6, "SetPanel") })
            {
                side.OnMenuAnim();
                menu.OnMenuButton(button);
                Assert.True(Shown(form), form);
                Assert.Equal(0, menu.anim.GetInteger("anim"));
            }
        }

        [Fact]
        public void Settings_VolumesAreSetOnCloseAndKeptAfterARestart()
        {
            var set = SetPanelPrefab();
            UI.ShowUIForms("SetPanel");
            set = Live<SetPanel>();
            // With no saved volume the music slider starts at 1.
            Assert.Equal(1, set.music.value);       // first time: full volume
            set.music.value = 0.25f;
            set.sound.value = 0.5f;
            set.Close();
            // Close applies the volumes: the first AudioSource gets the music value and every
            // later one the sound value.
            var sources = UnitySingleton<AudioManager>.Instance.GetComponents<AudioSource>();
            Assert.Equal(0.25f, sources[0].volume);
            Assert.All(sources.Skip(1), s => Assert.Equal(0.5f, s.volume));

            // After NewRun the sliders can only get their values from what Close saved, not from
            // the earlier live form.
            NewRun();                               // the game starts again
            SetPanelPrefab();
            UI.ShowUIForms("SetPanel");
            set = Live<SetPanel>();
            Assert.Equal(0.25f, set.music.value);
            Assert.Equal(0.5f, set.sound.value);
        }

        [Fact]
        public void Tutorial_FirstStartGuidesToTheLetter_ThirdTapEndsIt_AndThePlotGuideLeadsToTheStory()
        {
            var room = Room();
            var main = Form<MainMenuPanel>("MainMenuPanel");
            Child(main.gameObject, "Btn_Start");
            MenuPrefab();
            PlainForms("FixedForm", "LookAtTheLetterPanel");
            Form<BeginnerGuidancePanel_1>("BeginnerGuidancePanel_1");
            Form<BeginnerGuidancePanel_2>("BeginnerGuidancePanel_2");
            var last = Form<BeginnerGuidancePanel_4>("BeginnerGuidancePanel_4");
            // The fourth guide panel steps through its _0 to _3 children, so all four are wired.
            last._0 = Child(last.gameObject, "_0");
            last._1 = Child(last.gameObject, "_1");
            last._2 = Child(last.gameObject, "_2");
            last._3 = Child(last.gameObject, "_3");
            Form<BeginnerGuidance_Plot>("BeginnerGuidance_Plot");

            UI.ShowUIForms("MainMenuPanel");
            // Releasing Btn_Start on a first start sets both room flags, shows the menu and brings
            // up the first guide panel.
            Up(GameObject.Find("MainMenuPanel(Clone)/Btn_Start"));
            Assert.True(room.IsTutorial);
            Assert.True(room.IsBegin);
            Assert.True(Shown("Menu Panel"));
            // Each guide's OpenPanel closes it and leads to the next, and the second one ends on
            // the letter form.
            Live<BeginnerGuidancePanel_1>().OpenPanel();
            Assert.False(Shown("BeginnerGuidancePanel_1"));
            Live<BeginnerGuidancePanel_2>().OpenPanel();
            Assert.False(Shown("BeginnerGuidancePanel_2"));
            Assert.True(Shown("LookAtTheLetterPanel"));

            UI.ShowUIForms("BeginnerGuidancePanel_4");   // the letter's send button
            last = Live<BeginnerGuidancePanel_4>();
            // The first two taps reveal _2 and then _3; the third saves Tutorial_2 as 1, closes
            // the panel and ends the tutorial.
            last.OpenPanel();
            Assert.True(last._2.activeSelf);
            last.OpenPanel();
            Assert.True(last._3.activeSelf);
            Assert.False(PlayerPrefs.HasKey("Tutorial_2"));
            last.OpenPanel();
            Assert.Equal(1, PlayerPrefs.GetInt("Tutorial_2"));
            Assert.False(Shown("BeginnerGuidancePanel_4"));
            Assert.False(room.IsTutorial);

            string lookPlot = null;
            // The listener records the LookPlot message's values; OnPlot sends it with an empty
            // string and closes the plot guide.
            MessageCenter.AddMsgListener("LookPlot", kv => lookPlot = (string)kv.Values);
            UI.ShowUIForms("BeginnerGuidance_Plot");
            Live<BeginnerGuidance_Plot>().OnPlot();
            Assert.Equal(string.Empty, lookPlot);
            Assert.False(Shown("BeginnerGuidance_Plot"));
        }
    }
}
