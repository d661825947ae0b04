/*
 * Builds the game's letter, story and stage forms by hand, laid out as their prefabs are, and
 * registers them where the game loads them. It also wraps the steps a player takes into short
 * calls for the tests that derive from it. Each builder creates named children so that lookups by
 * path, such as Story plus StoryStage/DialogBox/Quick, find them. The open helpers then show the
 * form through UIManager, run one frame and return the live clone. Builders must run before the
 * matching open call, and readers such as LetterName, Line and Armature work only on clones that
 * exist after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using BRARILIO;
using DemoProject;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>
    /// The forms of letters, news, TV, story and team built as their prefabs hold them (children
    /// found by name, inspector fields set), opened through the game's UIManager.
    /// </summary>
    public abstract class StoryScene : GameTest
    {
        /// <summary>
        /// Clones of pop-up forms sit under this node of the canvas clone; Letters and Story are
        /// the full paths of two of them.
        /// </summary>
        protected const string PopUp = "Canvas(Clone)/PopUp/";
        protected const string Letters = PopUp + "LookAtTheLetterPanel(Clone)";
        protected const string Story = PopUp + "StoryWindow(Clone)";

        protected static bool Shown(string path)
        {
            // A missing object counts as not shown, and so does one whose parent chain is
            // inactive.
            GameObject go = GameObject.Find(path);
            return go != null && go.activeInHierarchy;
        }

        /// <summary>
        /// An achievement counts as earned once AchievementHelper.IsExist reports false for it.
        /// </summary>
        protected static bool Earned(string achievement) => !AchievementHelper.IsExist(achievement);

        protected static Text[] Texts(GameObject parent, string prefix, int count)
        {
            // Children are named prefix plus index, for example Content0 to Content2, and array
            // slot i holds the child of that name.
            var texts = new Text[count];
            for (int i = 0; i < count; i++)
            {
                texts[i] = Child(parent, prefix + i, typeof(Text)).GetComponent<Text>();
            }
            return texts;
        }

        protected static Sprite[] Sprites(int count)
        {
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                // Fresh sprites are named sprite0, sprite1 and so on, so a test can tell by name
                // which one a form picked, for example sprite14.
                sprites[i] = new Sprite { name = "sprite" + i };
            }
            return sprites;
        }

        /// <summary>A form the game opens whose own job is another issue's: only its form script.</summary>
        protected static void PlainForm(string name, Type form = null)
        {
            // With no type given, the prefab carries only BaseUIForm.
            Prefab("UIPrefab/" + name, name, form ?? typeof(BaseUIForm));
        }

        /// <summary>Stamina and cap as saved, then FixedForm opened and started (it charges the paid letter steps).</summary>
        protected static void OpenFixedForm(float power, float max)
        {
            // The saved stamina and cap come back as one text in Stamina: 10 and 50 show as 10/50.
            PlayerPrefs.SetFloat("PhysicalPower", power);
            PlayerPrefs.SetFloat("PhysicalPowerMax", max);
            GameData.GetData<PlayerData>().outTime = DateTime.Now.Ticks;
            FixedFormPrefab();
            UIManager.GetInstance().ShowUIForms("FixedForm");
            Engine.Frame();
        }

        protected static string Stamina => Live<FixedForm>("Canvas(Clone)/Fixed/FixedForm(Clone)").pPText.text;

        // ---------- letter archive ----------

        /// <summary>The letter panel with its LetterPaper (ReadContent) and the pooled page prefab.</summary>
        protected static void LetterPrefabs()
        {
            PlayerPrefs.SetString("Tutorial_2", "1");
            GameObject go = Prefab("UIPrefab/LookAtTheLetterPanel", "LookAtTheLetterPanel", typeof(LookAtTheLetterPanel));
            var panel = go.GetComponent<LookAtTheLetterPanel>();
            // The button objects Btn0 to Btn5 fill BtnObjs in order.
            panel.BtnObjs = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                panel.BtnObjs[i] = Child(go, "Btn" + i);
            }
            GameObject paper = Child(go, "LetterPaper", typeof(ReadContent));
            panel.readContent = paper.GetComponent<ReadContent>();
            // Content0 is the letter body and Content1 the name line, as LetterText and LetterName
            // read them.
            panel.readContent.contentTexts = Texts(paper, "Content", 3);
            panel.contentTexts = Texts(go, "PlayerContent", 3);
            panel.BeginnerGuidancePanel_3 = Child(go, "BeginnerGuidancePanel_3");
            panel.Finger = Child(go, "Finger");
            panel.EditData = Child(go, "EditData");
            // The guidance, finger and edit objects start inactive. EditData's children are still
            // found and assigned while it is hidden.
            panel.BeginnerGuidancePanel_3.SetActive(false);
            panel.Finger.SetActive(false);
            panel.EditData.SetActive(false);
            panel.EditDataObject = Child(panel.EditData, "EditDataObject");
            panel.EditDataObjectText = Child(panel.EditData, "EditDataObjectText");
            panel.EditDataText = Child(panel.EditData, "EditDataText");
            panel.inputField = Child(panel.EditData, "InputField", typeof(InputField)).GetComponent<InputField>();
            panel.History = Child(go, "History");
            panel.Player = Child(go, "Player");
            panel.deliverLetters = Child(go, "DeliverLetters");
            panel.jumpOver = Child(go, "JumpOver");
            panel.PlayersLetters = Child(go, "PlayersLetters");
            panel.RefreshThe = Child(go, "RefreshThe");
            panel.RefreshPlayerLetters = Child(go, "RefreshPlayerLetters");
            panel.gallerys = Sprites(5);
            panel.closedFunctionImages = new Image[3];
            for (int i = 0; i < 3; i++)
            {
                panel.closedFunctionImages[i] = Child(go, "Function" + i, typeof(Image)).GetComponent<Image>();
            }

            // The page prefab is registered on its own, and Swipe later finds its instances as
            // Recycle children of LetterPaper.
            GameObject page = Prefab("BRARILIO/LetterPaper", "LetterPaper", typeof(Recycle));
            page.GetComponent<Recycle>().tests = Texts(page, "Text", 3);
        }

        /// <summary>The workbench opens the letter panel (UnitManager's "WorkbenchUnit" listener calls this).</summary>
        protected static LookAtTheLetterPanel OpenLetters()
        {
            // Calls the workbench's own open method on a new GameObject. The frame after it lets
            // the panel appear before its clone is looked up.
            new GameObject("Workbench").AddComponent<RoomUnit.WorkbenchUnit>().OpenReadPanel();
            Engine.Frame();
            return Live<LookAtTheLetterPanel>(Letters);
        }

        /// <summary>The letter's name line as the panel shows it.</summary>
        protected static string LetterName => Live<ReadContent>(Letters + "/LetterPaper").contentTexts[1].text;

        /// <summary>
        /// Index 0 holds the letter body, which is also where the start prompt shows.
        /// </summary>
        protected static string LetterText => Live<ReadContent>(Letters + "/LetterPaper").contentTexts[0].text;

        /// <summary>A horizontal drag across the panel, then the page animations run out.</summary>
        protected static void Swipe(float fromX, float toX)
        {
            // The press at fromX, the move to toX and the release each get one frame, all at
            // height 900. NextPage drags from 800 to 200, and PreviousPage from 200 to 800.
            Input.SetMousePosition(new Vector3(fromX, 900, 0));
            Input.SetMouseButton(0, true);
            Engine.Frame();
            Input.SetMousePosition(new Vector3(toX, 900, 0));
            Engine.Frame();
            Input.SetMouseButton(0, false);
            Engine.Frame();
            // Each page taken from the pool flips: its animation calls InputStart, then RecycleObj.
            foreach (Recycle page in GameObject.Find(Letters + "/LetterPaper").GetComponentsInChildren<Recycle>())
            {
                page.InputStart();
                page.RecycleObj();
            }
        }

        protected static void NextPage() => Swipe(800, 200);

        protected static void PreviousPage() => Swipe(200, 800);

        // ---------- story ----------

        /// <summary>The story window (stage, dialog box, buttons), the letter and choice prefabs and the roles' data.</summary>
        protected static void StoryPrefabs()
        {
            GameObject go = Prefab("UIPrefab/StoryWindow", "StoryWindow", typeof(StoryWindow));
            go.GetComponent<StoryWindow>().isSava = true;
            GameObject stage = Child(go, "StoryStage");
            // The stage's children follow the paths that Click, Line and Next use, such as
            // StoryStage/DialogBox/Quick and StoryStage/DialogBox/Dialog/text.
            Child(stage, "active", typeof(Image));
            GameObject box = Child(stage, "DialogBox", typeof(Animator));
            Child(box, "Next", typeof(Image), typeof(Button));
            Child(box, "Quick", typeof(Image), typeof(Button));
            GameObject dialog = Child(box, "Dialog");
            Child(dialog, "text", typeof(Text));
            Child(dialog, "dialog", typeof(Image));

            GameObject letter = Prefab("Story/Prefab/letter", "letter", typeof(StoryLetter));
            GameObject scroll = Child(letter, "Scroll", typeof(ScrollRect));
            // The Content text object also serves as the scroll view's content rect.
            scroll.GetComponent<ScrollRect>().content = Child(scroll, "Content", typeof(Text), typeof(RectTransform)).GetComponent<RectTransform>();
            Child(letter, "Close", typeof(Button));

            GameObject choose = Prefab("Story/Prefab/choose", "choose", typeof(StoryChooses));
            // Choose0 to Choose2 each get a Text child; the movie tests click them by name under
            // choose(Clone).
            for (int i = 0; i < 3; i++)
            {
                Child(Child(choose, "Choose" + i, typeof(RectTransform), typeof(Image), typeof(Button)), "Text", typeof(Text));
            }

            // Each role gets DragonBones data with one texture atlas and a UI material, registered
            // under Story/DBData plus the role name.
            foreach (string role in new[] { "邮差", "黑猫" })
            {
                var data = new UnityDragonBonesData { dataName = role };
                data.textureAtlas = new[] { new UnityDragonBonesData.TextureAtlas { uiMaterial = new Material() } };
                Resources.Register("Story/DBData/" + role, data);
            }
        }

        /// <summary>The crime-scene entrance, its stage panel, the crime-scene form as its prefab holds it (profile panel, portraits,
        /// lighting) and the riddle scene with a figure to tap and the stage that turns and scales.</summary>
        protected static void StagePrefabs()
        {
            GameObject entrance = Prefab("UIPrefab/StageEntrancePanel", "StageEntrancePanel", typeof(StageEntrancePanel));
            entrance.GetComponent<StageEntrancePanel>().text = Child(entrance, "Text", typeof(Text)).GetComponent<Text>();
            entrance.GetComponent<StageEntrancePanel>().seal = Child(entrance, "Seal");
            PlainForm("StageUIPanel", typeof(StageUIPanel));
            GameObject go = Prefab("UIPrefab/Proscenium", "Proscenium", typeof(Proscenium));
            var form = go.GetComponent<Proscenium>();
            form.characterInvestigationAnim = Child(go, "Investigation", typeof(Animator)).GetComponent<Animator>();
            form.sceneAnim = Child(go, "Scene", typeof(Animator)).GetComponent<Animator>();
            form.characterInformationObj = Child(go, "Information");
            // There are nineteen sprites, so indexes such as 14 and 17, asserted by the stage
            // test, exist.
            form.figures = Sprites(19);
            form.FigureImage = Child(form.characterInformationObj, "Figure", typeof(Image)).GetComponent<Image>();
            form.introduce = Child(form.characterInformationObj, "Introduce", typeof(Text)).GetComponent<Text>();
            form.figureText = Child(form.characterInformationObj, "FigureText", typeof(Text)).GetComponent<Text>();
            form.name = Child(form.characterInformationObj, "Name", typeof(Image)).GetComponent<Image>();
            form.btn = Child(form.characterInformationObj, "Confirm");
            // Seven portraits are made, Portrait0 to Portrait6, and the stage test reads the
            // sprite of Portrait2.
            form.Anim_Images = Enumerable.Range(0, 7).Select(i => Child(go, "Portrait" + i, typeof(Image)).GetComponent<Image>()).ToArray();
            form.cameraReturn = Child(go, "CameraReturn");
            form.logo = Child(go, "Logo", typeof(Image)).GetComponent<Image>();
            form.hint = Child(go, "Hint");
            GameObject riddle = Prefab("Riddle", "Riddle", typeof(RayCamera));
            var ray = riddle.GetComponent<RayCamera>();
            // stageMainCamera is kept as the GameObject itself, while encompassmentCamera holds
            // the Camera component.
            ray.stageMainCamera = Child(riddle, "StageMainCamera", typeof(Camera));
            ray.stageMainCamera.transform.localPosition = new Vector3(0f, 0f, -10f);
            ray.encompassmentCamera = Child(riddle, "EncompassmentCamera", typeof(Camera)).GetComponent<Camera>();
            // The stage test uses the stage camera placed here to turn Green_1's position into the
            // screen point it taps.
            ray.encompassmentCamera.transform.localPosition = new Vector3(0f, 4.5f, -17f);
            ray.anims = new[] { Child(riddle, "Green", typeof(Animator)).GetComponent<Animator>() };
            ray.Ground = Child(riddle, "Ground");
            ray.fi = Child(riddle, "fi");
            // Green_1 is the figure to tap; it gets a collider and the tag CameraTag.
            Child(riddle, "Green_1", typeof(BoxCollider)).tag = "CameraTag";
            GameObject stage = Child(riddle, "Stage", typeof(ScaleAndRotate));
            // Object0 to Object2 are the objects the stage turns between, and it shares the
            // encompassment camera with RayCamera.
            stage.GetComponent<ScaleAndRotate>().gameObjects = Enumerable.Range(0, 3).Select(i => Child(stage, "Object" + i)).ToArray();
            stage.GetComponent<ScaleAndRotate>().encompassmentCamera = ray.encompassmentCamera.gameObject;
        }

        /// <summary>What Plot.ConsumeStoryline and FixedForm do when a story slot is spent.</summary>
        protected static StoryWindow LookPlot()
        {
            // The form is shown first and the story event sent after it, and one frame passes
            // before the clone is looked up.
            UIManager.GetInstance().ShowUIForms("StoryWindow");
            Send("story", null);
            Engine.Frame();
            return Live<StoryWindow>(Story);
        }

        /// <summary>
        /// Paths are relative to the story window, such as 出场 or StoryStage/黑猫.
        /// </summary>
        protected static UnityArmatureComponent Armature(string path) => Live<UnityArmatureComponent>(Story + "/" + path);

        protected static void Click(string path)
        {
            // Each click is followed by one frame, so its effects show before the next read.
            Live<Button>(Story + "/" + path).onClick.Invoke();
            Engine.Frame();
        }

        /// <summary>The player taps Quick: the whole line shows at once.</summary>
        protected static string Line()
        {
            Click("StoryStage/DialogBox/Quick");
            return Live<Text>(Story + "/StoryStage/DialogBox/Dialog/text").text;
        }

        protected static void Next() => Click("StoryStage/DialogBox/Next");

        /// <summary>Plays a chapter that has only spoken lines, from the intro's "goin1" to the outro's.</summary>
        protected static List<string> PlayThrough()
        {
            var lines = new List<string>();
            // goin1 on the intro armature starts the first line.
            Armature("出场").DispatchFrameEvent("goin1");
            Engine.Frame();
            // The last Next saves the chapter and starts the outro backwards.
            for (int i = 0; i < 10 && Armature("出场").animation.GetState("goin").timeScale > 0; i++)
            {
                lines.Add(Line());
                Next();
            }
            // goin1 again, now reached by the reversed outro, ends the chapter; the tests then
            // check that the window is gone.
            Armature("出场").DispatchFrameEvent("goin1");
            Engine.Frame();
            return lines;
        }
    }
}
