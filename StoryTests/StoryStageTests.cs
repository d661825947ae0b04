/*
 * Tests the story's chapter list panel, the S5 movie with its Morse tapping game, and the
 * crime-scene stage. The movie tests share one path: StartMorseGame plays the chapter until the
 * movie opens and picks two choices to reach the Morse game. CloseHelp, Tap, Watched and
 * MovieLines then drive the game and read the movie's closing lines. The stage tests open the
 * stage from FixedForm and drive RayCamera and ScaleAndRotate with simulated mouse, touch and
 * timed frames. Results are checked on shown objects, texts, camera transforms and the saved
 * player and story data.
 */
using System.Collections.Generic;
using System.Linq;
using BRARILIO;
using DemoProject;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The story's chapter list, the S5 movie with its Morse game, and the crime-scene stage.</summary>
    public class StoryStageTests : StoryScene
    {
        /// <summary>
        /// The movie clone sits on the story stage, and the Morse game clone sits under the movie's
        /// Node.
        /// </summary>
        private const string Movie = Story + "/StoryStage/S5Movie(Clone)";
        private const string Morse = Movie + "/Node/MorseCode(Clone)";

        [Fact]
        public void ScenarioPanel_MenuOpensIt_RoomAndCatGoQuiet_CloseGivesThemBack()
        {
            GameObject menu = Prefab("UIPrefab/Menu Panel", "Menu Panel", typeof(MenuPanel));
            menu.GetComponent<MenuPanel>().anim = menu.AddComponent<Animator>();
            PlainForm("ScenarioPanel", typeof(ScenarioPanel));
            UIManager.GetInstance().ShowUIForms("Menu Panel");
            Engine.Frame();
            var panel = new List<bool>();
            var sound = new List<bool>();
            // Both listeners record, in order, the bool carried by each event.
            Singleton<EventManager>.Instance.AddEventListener("openPanel", (n, o) => panel.Add(Value(o)));
            Singleton<EventManager>.Instance.AddEventListener("coquetrySound", (n, o) => sound.Add(Value(o)));

            // Menu button 1 opens ScenarioPanel. openPanel fires twice with false, and
            // coquetrySound fires once with true.
            Live<MenuPanel>("Canvas(Clone)/Fixed/Menu Panel(Clone)").OnMenuButton(1);
            Assert.True(Shown(PopUp + "ScenarioPanel(Clone)"));
            Assert.Equal(new[] { false, false }, panel);
            Assert.Equal(new[] { true }, sound);

            // Closing fires openPanel with true and coquetrySound with false.
            Live<ScenarioPanel>(PopUp + "ScenarioPanel(Clone)").Close();
            Assert.False(Shown(PopUp + "ScenarioPanel(Clone)"));
            Assert.Equal(new[] { false, false, true }, panel);
            Assert.Equal(new[] { true, false }, sound);
        }

        [Fact]
        public void S5Movie_OpensFromTheChapter_ChoicesLeadToTheMorseGame_WonGameEndsWell_ChapterGoesOn()
        {
            // The first line comes from the chapter; the other three come from the movie, around
            // choice 1.
            Assert.Equal(new[] { "夏天到了，剧团在排一出新戏。", "旁白幕布拉开，舞台上只有一盏灯。", "导演第一幕，主角该怎么登场？", "导演台下有人用灯光打暗号，要回应吗？" }, StartMorseGame());
            Assert.True(Shown(Morse + "/Panel"));
            CloseHelp();
            Assert.False(Shown(Morse + "/Panel"));
            // Three rounds of keys, 0 for dot and 1 for dash, are each entered right, and one
            // second later the game has closed.
            Tap(0, 1);
            Tap(1, 0, 0, 1);
            Tap(1, 0, 1, 0, 1, 0);
            Engine.Advance(1f);
            Assert.Null(GameObject.Find(Morse));
            // After the game the movie plays four lines and closes, and 15 frames later the
            // chapter shows its next line.
            Assert.Equal(new[] { "旁白暗号对上了！灯光为主角亮起。", "导演演得好！这才是主角。", "黑猫喵～谢谢大家。", "旁白掌声像雨点一样落下。" }, MovieLines());
            Assert.Null(GameObject.Find(Movie));
            Engine.Frames(15);
            Assert.Equal("演得真好，掌声送给你。", Line());
            // Exactly one record is saved for the chapter, and its result is true for the won
            // game.
            StoryDataComponent record = GameData.GetData<StoryProcessData>().StoryDatas.Single();
            Assert.Equal(("因为长得好所以当主角对话2", true), (record.storyName, record.result));
        }

        [Fact]
        public void Morse_WrongTapIsForgivenAfterTheRedHint_TapsOutsideTheWatchAreSafe_TapWhileWatchedFailsToTheRetakeLines()
        {
            StartMorseGame();
            CloseHelp();
            // A dash as the first key is wrong, and the red object shows.
            Tap(1);
            Assert.True(Shown(Morse + "/m_c_b/red"));
            // After 0.4 seconds the same round takes the right keys 0 and 1, and the dialog node
            // then holds four children.
            Engine.Advance(0.4f);
            Tap(0, 1);
            Assert.Equal(4, GameObject.Find(Morse + "/m_c_i/diolog/node").transform.childCount);

            // The watcher turns. With no tap between its failure point and its end, neither warn
            // nor body is left showing.
            S5MovieHint hint = Watched();
            hint.OnFailurePointCallback();
            hint.OnEndCallback();
            Assert.False(Shown(Morse + "/Role/warn") || Shown(Morse + "/Role/body"));
            // The second round then still takes its keys 1, 0, 0, 1.
            Tap(1, 0, 0, 1);

            // A tap after the failure point of the next watch shows body2. One second on, the
            // movie plays eight retake lines.
            Watched().OnFailurePointCallback();
            Tap(1);
            Assert.True(Shown(Morse + "/Role/body2"));
            Engine.Advance(1f);
            List<string> lines = MovieLines();
            Assert.Equal(("旁白暗号没有对上，灯光闪了闪就熄灭了。", "旁白这一幕就这样落下了。", 8), (lines[0], lines.Last(), lines.Count));
            // The saved record's result is false for the lost game.
            Assert.False(GameData.GetData<StoryProcessData>().StoryDatas.Single().result);
        }

        [Fact]
        public void Proscenium_FixedFormOpensTheStage_SuspectPicked_StoryGoesOnAndSavesTheChoice()
        {
            StoryPrefabs();
            // The second row carries the detective:StageUIPanel event, and the third row is the
            // line read after the stage closes.
            Resources.Register("Story/CSV/案发现场", new TextAsset(",邮差,,,,,\n,,,,,detective:StageUIPanel,\n1,邮差,,凶手就在我们中间。,,,\n"));
            OpenFixedForm(10, 50);
            StagePrefabs();
            GameData.GetData<PlayerData>().storyName = "案发现场";
            LookPlot();
            Armature("出场").DispatchFrameEvent("goin1");
            Engine.Frame();

            // TextStage opens the stage: the riddle scene shows, StageUIPanel stays hidden and
            // camera shake is on.
            Live<FixedForm>("Canvas(Clone)/Fixed/FixedForm(Clone)").TextStage();
            Engine.Frame();
            const string stage = PopUp + "Proscenium(Clone)";
            var form = Live<Proscenium>(stage);
            Assert.True(Shown("Riddle(Clone)"));
            Assert.False(Shown(PopUp + "StageUIPanel(Clone)"));
            Assert.True(CameraShake.CameraShakeBool);
            var riddle = Live<RayCamera>("Riddle(Clone)");
            Camera stageCamera = riddle.stageMainCamera.GetComponent<Camera>();
            // The mouse is set at Green_1's screen point as the stage camera sees it. Pressing
            // there switches to the encompassment camera, shows fi and sets the green animator's
            // anim to 1.
            Input.SetMousePosition(stageCamera.WorldToScreenPoint(GameObject.Find("Riddle(Clone)/Green_1").transform.position));
            Input.SetMouseButton(0, true);
            Engine.Frame();
            Input.SetMouseButton(0, false);
            Assert.True(riddle.encompassmentCamera.gameObject.activeSelf && !riddle.stageMainCamera.activeSelf && riddle.fi.activeSelf);
            Assert.Equal(1, riddle.anims[0].GetInteger("anim"));
            // Two seconds pass after the switch before the drag starts.
            Engine.Advance(2f);
            Transform focus = riddle.encompassmentCamera.transform;
            Vector3 figure = GameObject.Find("Riddle(Clone)/Green_1").transform.position;
            // The button is held for 0.2 seconds, then the mouse moves 50 pixels right in one
            // frame.
            Input.SetMouseButton(0, true);
            Engine.Advance(0.2f);
            Vector3 before = focus.position;
            Input.SetMousePosition(Input.mousePosition + new Vector3(50f, 0f, 0f));
            Engine.Frame();
            Input.SetMouseButton(0, false);
            // The focus camera must end where its earlier offset from the figure lands after a 40
            // degree turn about the up axis, within 0.01. So a 50 pixel drag turns it by 40
            // degrees.
            Assert.True(Vector3.Distance(figure + Quaternion.AngleAxis(40f, Vector3.up) * (before - figure), focus.position) < 0.01f);
            // Suspect 3 fills the profile text and picks sprite14 for the name and sprite17 for
            // portrait 2.
            form.CharacterInformation(3);
            Assert.Equal("烂苹果剧团演员", form.introduce.text);
            Assert.Equal(new[] { "sprite14", "sprite17" }, new[] { form.name.sprite.name, form.Anim_Images[2].sprite.name });
            // EndStage hides the stage and the riddle scene and turns camera shake off, and the
            // chapter then goes on.
            form.EndStage();
            Engine.Frame();
            Assert.False(Shown(stage));
            Assert.False(Shown("Riddle(Clone)"));
            Assert.False(CameraShake.CameraShakeBool);
            Assert.Equal("凶手就在我们中间。", Line());
            // Next after the line saves the choice 李安娜 and this chapter as lastStoryName.
            Next();
            PlayerData player = GameData.GetData<PlayerData>();
            Assert.Equal(new[] { "李安娜", "案发现场" }, new[] { player.choose, player.lastStoryName });
        }

        [Fact]
        public void Stage_OneFingerDraggedSidewaysTurnsItToObject0_SpreadingFingersScaleItAfterAPauseBelow1Point5()
        {
            OpenFixedForm(10, 50);
            StagePrefabs();
            Live<FixedForm>("Canvas(Clone)/Fixed/FixedForm(Clone)").TextStage();
            Engine.Frame();
            var stage = Live<ScaleAndRotate>("Riddle(Clone)/Stage");
            GameObject[] objects = stage.gameObjects;
            // At the start Object0 is hidden and the other two are shown.
            Assert.Equal(new[] { false, true, true }, objects.Select(o => o.activeSelf));
            // One finger moving left by 10 for ten frames, then lifted, leaves only Object0 shown.
            Input.SetTouches(new Touch { deltaPosition = new Vector2(-10f, 0f), phase = TouchPhase.Moved });
            Engine.Frames(10);
            Input.SetTouches();
            Engine.Frame();
            Assert.Equal(new[] { true, false, false }, objects.Select(o => o.activeSelf));

            // Two fingers 200 apart start the pinch. At 300 apart the scale stays 1 after both 0.1
            // and 0.3 seconds.
            Input.SetTouches(Finger(400f, TouchPhase.Moved), Finger(600f, TouchPhase.Began));
            Engine.Frame();
            Input.SetTouches(Finger(350f, TouchPhase.Moved), Finger(650f, TouchPhase.Moved));
            Engine.Advance(0.1f);
            Assert.Equal(1f, stage.transform.localScale.x);
            Engine.Advance(0.2f);
            Assert.Equal(1f, stage.transform.localScale.x);
            // At 400 apart the scale reaches 1.2, and spreading on to 600 apart leaves it at 1.2.
            Input.SetTouches(Finger(300f, TouchPhase.Moved), Finger(700f, TouchPhase.Moved));
            Engine.Frame();
            Assert.Equal(1.2f, stage.transform.localScale.x, 3);
            Input.SetTouches(Finger(200f, TouchPhase.Moved), Finger(800f, TouchPhase.Moved));
            Engine.Frame();
            Assert.Equal(1.2f, stage.transform.localScale.x, 3);
        }

        /// <summary>
        /// Both fingers share height 500, so their distance is the difference of their x values.
        /// </summary>
        private static Touch Finger(float x, TouchPhase phase) => new Touch { position = new Vector2(x, 500f), phase = phase };

        // ---------- S5 movie scene ----------

        private static void CloseHelp() => new[] { "t1", "t2", "t3" }.ToList().ForEach(t => Live<Button>(Morse + "/Panel/" + t + "/next").onClick.Invoke());

        /// <summary>The watcher turns round (question, head, warning) within the round's time.</summary>
        private static S5MovieHint Watched()
        {
            // Waits up to 100 frames for warn to show, then one frame more before its hint
            // component is taken.
            for (int i = 0; i < 100 && !Shown(Morse + "/Role/warn"); i++)
            {
                Engine.Frame();
            }
            Engine.Frame();
            return Live<S5MovieHint>(Morse + "/Role/warn");
        }

        /// <summary>
        /// The chapter plays up to its h:S5Movie event; in the movie the player walks on gracefully
        /// (choice 1) and answers the signal (choice 0), which opens the Morse game. Returns the lines seen.
        /// </summary>
        private static List<string> StartMorseGame()
        {
            // The chapter shows its first line and a second one that is not kept. 15 frames then
            // pass before the movie's lines are read.
            StoryPrefabs();
            MoviePrefabs();
            GameData.GetData<PlayerData>().storyName = "因为长得好所以当主角对话2";
            LookPlot();
            Armature("出场").DispatchFrameEvent("goin1");
            Engine.Frame();
            var lines = new List<string> { Line() };
            Next();
            Line();
            Next();
            Engine.Frames(15);
            lines.Add(MovieLine());
            MovieNext();
            lines.Add(MovieLine());
            Choose(1);
            lines.Add(MovieLine());
            Choose(0);
            return lines;
        }

        /// <summary>The S5 movie (dialog box under Node), the Morse game and its dot and dash symbols.</summary>
        private static void MoviePrefabs()
        {
            GameObject movie = Prefab("Story/Prefab/S5Movie", "S5Movie", typeof(S5Movie));
            GameObject box = Child(Child(movie, "Node"), "DiologBox");
            // The movie's box uses the names DiologBox and diolog, which MovieLine and MovieNext
            // look up.
            Child(box, "Next", typeof(Image), typeof(Button));
            Child(box, "Quick", typeof(Image), typeof(Button));
            Child(Child(box, "diolog"), "text", typeof(Text));

            GameObject morse = Prefab("Story/Prefab/MorseCode", "MorseCode", typeof(StoryMorseCode));
            // m_c_i/diolog/node is the node whose children the wrong-tap test counts.
            Child(Child(Child(morse, "m_c_i"), "diolog"), "node");
            GameObject keys = Child(morse, "m_c_b");
            Child(keys, "InputBox");
            Child(keys, "dot", typeof(Image), typeof(Button));
            Child(keys, "dash", typeof(Image), typeof(Button));
            // green and red start hidden; the wrong-tap test sees a wrong key by red showing.
            Child(keys, "green", typeof(Animator)).SetActive(false);
            Child(keys, "red", typeof(Animator)).SetActive(false);
            Child(Child(morse, "Time"), "circle", typeof(Image));
            GameObject role = Child(morse, "Role");
            Child(role, "head");
            // Only head is active at the start. head2, body, body2, question and warn stay hidden
            // until the game shows them.
            foreach (string part in new[] { "head2", "body", "body2" })
            {
                Child(role, part).SetActive(false);
            }
            Child(role, "question", typeof(Animator)).SetActive(false);
            // warn carries the S5MovieHint whose callbacks the watch test calls directly.
            Child(role, "warn", typeof(Animator), typeof(S5MovieHint)).SetActive(false);
            Child(morse, "hand");
            GameObject help = Child(morse, "Panel");
            foreach (string t in new[] { "t1", "t2", "t3" })
            {
                Child(Child(help, t), "next", typeof(Image), typeof(Button));
                // Only t1 of the help pages is active at the start.
                help.transform.Find(t).gameObject.SetActive(t == "t1");
            }
            foreach (string symbol in new[] { "点", "线" })
            {
                // The dot and dash symbol prefabs are registered by name under
                // Story/Game/MorseCode.
                Prefab("Story/Game/MorseCode/" + symbol, symbol, typeof(RectTransform), typeof(Image));
            }
        }

        /// <summary>The player taps the box: Quick while the line types (its image takes taps only then).</summary>
        private static string MovieLine()
        {
            if (Live<Image>(Movie + "/Node/DiologBox/Quick").raycastTarget)
            {
                Live<Button>(Movie + "/Node/DiologBox/Quick").onClick.Invoke();
                Engine.Frame();
            }
            return Live<Text>(Movie + "/Node/DiologBox/diolog/text").text;
        }

        private static void MovieNext()
        {
            Live<Button>(Movie + "/Node/DiologBox/Next").onClick.Invoke();
            Engine.Frame();
        }

        /// <summary>The movie's lines until it closes.</summary>
        private static List<string> MovieLines()
        {
            var lines = new List<string>();
            // Reads at most twenty lines and stops once the movie clone is gone.
            for (int i = 0; i < 20 && GameObject.Find(Movie) != null; i++)
            {
                lines.Add(MovieLine());
                MovieNext();
            }
            return lines;
        }

        private static void Choose(int number)
        {
            // Choice buttons are found in the choose clone under the movie's Node.
            Live<Button>(Movie + "/Node/choose(Clone)/Choose" + number).onClick.Invoke();
            Engine.Frame();
        }

        /// <summary>Taps the Morse keys (0 dot, 1 dash), then the frame that starts the next round.</summary>
        private static void Tap(params int[] keys)
        {
            foreach (int key in keys)
            {
                // Each key press is followed by one frame.
                Live<Button>(Morse + "/m_c_b/" + (key == 0 ? "dot" : "dash")).onClick.Invoke();
                Engine.Frame();
            }
        }

        /// <summary>
        /// Event arguments are cast to UnitEventClass&lt;bool&gt; and their Value taken; an
        /// argument of any other type throws on the cast.
        /// </summary>
        private static bool Value(object e) => ((RoomUnit.UnitEventClass<bool>)e).Value;
    }
}
