/*
 * Builds the room scene that the derived tests drive. Boot registers every unit and pop-up prefab
 * under its load path, creates the cameras and the GameManager hierarchy, runs frames until
 * GameManager's private isLoadFinish flag is set, then dispatches "begin". The helpers then act on
 * the booted scene in three ways: taps set Input and run a frame so GameManager's ray chain sees
 * them, events go through the EventManager singleton, and private fields are read or written by
 * reflection. Every exception Unity logs between construction and Dispose is kept in errors, so
 * each test can assert that none occurred. Unit and BeggingCat go through gm, so they need Boot
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Runtime.CompilerServices;
using BRARILIO;
using DemoProject;
using DragonBones;
using RoomUnit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>
    /// The first scene as Start/Program.cs builds it, with the room's unit objects registered at the
    /// ScenePrefab paths as their prefabs would hold them (scripts, armatures, colliders on their
    /// layers, inspector fields), booted until GameManager has loaded, then "begin".
    /// </summary>
    public abstract class RoomScene : GameTest
    {
        /// <summary>
        /// Null until Boot adds the GameManager component, so Unit, BeggingCat and any Field call
        /// on gm fail before Boot.
        /// </summary>
        protected GameManager gm;
        /// <summary>
        /// Filled by OnLog from construction on. Tests end with Assert.Empty(errors), and Boot puts
        /// the joined list into its load-failure message.
        /// </summary>
        protected readonly System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();
        /// <summary>
        /// The x position for the next prefab that gets a collider. It starts at -6 and steps 1.5
        /// per such prefab, so the tappable units sit apart along one row: CatIdle at -6,
        /// CatCoquetry at -4.5, CalendaryUnit at -3, and so on to AchievementFrame at 9.
        /// </summary>
        private float nextX = -6f;

        protected RoomScene()
        {
            // Subscribing in the constructor catches exceptions thrown during Boot itself, not
            // only those thrown in the test body.
            Application.logMessageReceived += OnLog;
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            // Only LogType.Exception is kept; errors, asserts and warnings logged through Debug do
            // not reach the list.
            if (type == LogType.Exception)
            {
                errors.Add(condition + " " + stackTrace);
            }
        }

        public override void Dispose()
        {
            // Without unsubscribing, a finished test would keep collecting exceptions from later
            // runs into its own list.
            Application.logMessageReceived -= OnLog;
            base.Dispose();
        }

        /// <summary>
        /// The payload is null for events that carry none, such as "begin" and "showRole".
        /// </summary>
        protected static void Send(string name, object value = null) => Singleton<EventManager>.Instance.DispatchEvent(name, value);

        /// <summary>
        /// Listeners cast payloads to UnitEventClass&lt;T&gt;, as the tests do with read[1] and
        /// talk[1], so values sent with Send must be wrapped this way.
        /// </summary>
        protected static UnitEventClass<T> Value<T>(T value) => new UnitEventClass<T>().SetValue(value);

        /// <summary>A unit object after load, found under GameManager (inactive ones too).</summary>
        protected GameObject Unit(string path) => gm.transform.Find("UnitManager/" + path + "(Clone)").gameObject;

        protected static UnityArmatureComponent Arm(GameObject go) => go.GetComponent<UnityArmatureComponent>();

        /// <summary>
        /// Reads lastAnimationName, so it reports the clip most recently started, even if that clip
        /// has already ended.
        /// </summary>
        protected static string Playing(GameObject go) => Arm(go).animation.lastAnimationName;

        /// <summary>
        /// Checks both the PopUp and Normal layers of the canvas clone, so a test does not need to
        /// know which layer a form opens on.
        /// </summary>
        protected static bool Shown(string form) => GameObject.Find("Canvas(Clone)/PopUp/" + form + "(Clone)") != null
            || GameObject.Find("Canvas(Clone)/Normal/" + form + "(Clone)") != null;

        /// <summary>
        /// Null when the AudioManager's AudioSource has no clip assigned.
        /// </summary>
        protected static string Bgm => UnitySingleton<AudioManager>.Instance.GetComponent<AudioSource>().clip?.name;

        /// <summary>
        /// Searches public and non-public instance fields of the runtime type. GetField returns
        /// null for an unknown name, so the GetValue call then throws.
        /// </summary>
        protected static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

        /// <summary>
        /// Same lookup as Field, but writes the value.
        /// </summary>
        protected static void SetField(object target, string name, object value) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);

        /// <summary>Payloads of every later dispatch of the event.</summary>
        protected static List<object> Listen(string name)
        {
            var got = new List<object>();
            // The listener is never removed, so the list keeps growing with every later dispatch
            // of that name during the test.
            Singleton<EventManager>.Instance.AddEventListener(name, (n, o) => got.Add(o));
            return got;
        }

        /// <summary>The character home for a second, stamina low, then the (shortened) wait runs out.</summary>
        protected GameObject BeggingCat()
        {
            // Cuts ActionManager's private _millisecondsDelay to 10 so the begging wait ends
            // within the polling loop below.
            SetField(gm.ActionManager, "_millisecondsDelay", 10);
            // Over a second of engine time with the character at home, per the summary.
            Engine.Advance(1.2f);
            // Reports low stamina as true, which starts the begging wait.
            Send("qiufuck", Value(true));
            GameObject cat = Unit("Biology/CatCoquetry");
            // Each round sleeps 5 ms of real time before a frame, so a wait counted in real time
            // can pass. The loop gives up after 400 rounds.
            for (int i = 0; i < 400 && !cat.activeSelf; i++)
            {
                Thread.Sleep(5);
                Engine.Frame();
            }
            // The private Assert below, which throws InvalidOperationException.
            Assert(cat.activeSelf, "the begging cat did not come");
            return cat;
        }

        /// <summary>The begging clip's loops end, as its "qiufuck2" frame event tells.</summary>
        protected static void EndBegging(GameObject cat, int loops)
        {
            // Each dispatch of "qiufuck2" counts as one end of a loop of the begging clip. The
            // test passes 3 to finish the begging.
            for (int i = 0; i < loops; i++)
            {
                Arm(cat).DispatchFrameEvent("qiufuck2");
            }
        }

        /// <summary>The hint window's confirm button.</summary>
        protected static void Confirm()
        {
            // Sends pointerUp straight to btnConfirm with no raycast, so only a pointer-up handler
            // on that object reacts.
            ExecuteEvents.Execute(GameObject.Find("Canvas(Clone)/PopUp/HintWindow(Clone)/btnConfirm"), new PointerEventData(), ExecuteEvents.pointerUpHandler);
        }

        // ---- taps through Input and GameManager's ray chain ----

        protected static void Press(GameObject target)
        {
            // Moves the mouse over the target's screen point, holds the left button and runs one
            // frame, so GameManager's per-frame input check sees the press.
            Input.SetMousePosition(At(target));
            Input.SetMouseButton(0, true);
            Engine.Frame();
        }

        protected static void Release(GameObject target)
        {
            // Uses the same pointer path as Press. Releasing over a different object than the one
            // pressed is tested as not being a click.
            Input.SetMousePosition(At(target));
            Input.SetMouseButton(0, false);
            Engine.Frame();
        }

        protected static void Tap(GameObject target)
        {
            // Takes two frames: one for the press and one for the release.
            Press(target);
            Release(target);
        }

        private static Vector3 At(GameObject target)
        {
            // A null target maps to world (0, -30), beyond the main camera's half-height of 20, so
            // a tap there lands outside the view.
            Vector3 p = target == null ? new Vector3(0f, -30f, 0f) : target.transform.position;
            // Input.mousePosition works in screen coordinates, hence the conversion through
            // Camera.main.
            return Camera.main.WorldToScreenPoint(p);
        }

        // ---- boot ----

        /// <summary>Registers the room prefabs, builds the scene, runs frames until loaded, sends "begin".</summary>
        protected void Boot(Action beforeLoad = null)
        {
            // beforeLoad runs after the prefabs are registered but before any scene object exists,
            // so a test can adjust prefabs or saved data before GameManager loads.
            RegisterRoom();
            beforeLoad?.Invoke();

            var camera = new GameObject("Main Camera");
            // The MainCamera tag is what lets Camera.main, used by At and Drag, find this camera.
            camera.tag = "MainCamera";
            // An orthographic half-height of 20 keeps the unit row at y 0, the furniture at y 3
            // and the banner at y 6 in view.
            camera.AddComponent<Camera>().orthographicSize = 20f;
            new GameObject("UICamera").AddComponent<Camera>();

            var root = new GameObject("GameManager");
            // Unit() relies on the layout "UnitManager/<folder>/<name>(Clone)", so these folder
            // names must match the ScenePrefab folders.
            var unitManager = new GameObject("UnitManager");
            unitManager.transform.SetParent(root.transform, false);
            foreach (string name in new[] { "Biology", "Decorate", "Achievement" })
            {
                new GameObject(name).transform.SetParent(unitManager.transform, false);
            }
            foreach (string name in new[] { "Room", "Collider2D", "ActionManager" })
            {
                new GameObject(name).transform.SetParent(root.transform, false);
            }
            // Added last so the whole hierarchy above exists when GameManager's own code starts
            // running.
            gm = root.AddComponent<GameManager>();
            // Runs up to 3000 frames and stops as soon as the private isLoadFinish flag turns
            // true.
            for (int i = 0; i < 3000 && !Field<bool>(gm, "isLoadFinish"); i++)
            {
                Engine.Frame();
            }
            Assert(Field<bool>(gm, "isLoadFinish"), "the scene did not finish loading: " + string.Join("\n", errors));
            // "begin" is sent only after loading has finished; the frame after it lets its
            // reactions run.
            Send("begin");
            Engine.Frame();
        }

        private static void Assert(bool ok, string what)
        {
            if (!ok) throw new InvalidOperationException(what);
        }

        /// <summary>
        /// The DragonBones data is named after the prefab and holds one texture atlas with a new
        /// material.
        /// </summary>
        private static UnityDragonBonesData Data(string name) => new UnityDragonBonesData
        {
            dataName = name,
            textureAtlas = new[] { new UnityDragonBonesData.TextureAtlas { material = new Material() } }
        };

        /// <summary>A prefab at ScenePrefab/{folder}/{name}; with a layer it gets a collider at its own place.</summary>
        private GameObject Scene(string folder, string name, int layer, params Type[] components)
        {
            // Registers the prefab under a path such as "ScenePrefab/Biology/CatIdle".
            GameObject go = Prefab("ScenePrefab/" + folder + "/" + name, name, components);
            // A layer of -1 means no collider and no place on the row; the prefab keeps its
            // default position.
            if (layer >= 0)
            {
                go.layer = layer;
                go.AddComponent<BoxCollider2D>();
                go.transform.localPosition = new Vector3(nextX, 0f, 0f);
                nextX += 1.5f;
            }
            // Any prefab with a UnitDragonBones component gets data named after itself.
            if (go.GetComponent<UnitDragonBones>() is UnitDragonBones db)
            {
                db.dragonBoneData = Data(name);
            }
            return go;
        }

        protected static Sprite[] Sprites(string prefix, int count)
        {
            // Names run prefix plus index, so Sprites("m", 10) gives m0..m9. The calendar test
            // expects m0 and m8 for the month "08".
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                sprites[i] = new Sprite { name = prefix + i };
            }
            return sprites;
        }

        private void RegisterRoom()
        {
            // Tappable colliders go on these layers: 8 for achievements, 9 for characters and 10
            // for furniture.
            const int achievement = 8, biology = 9, decorate = 10;

            // Biology
            Scene("Biology", "RoleUnit", -1, typeof(RoleUnit));
            Scene("Biology", "Hand", -1, typeof(UnityArmatureComponent));
            Scene("Biology", "邮筒修正", -1, typeof(SpriteRenderer));
            Scene("Biology", "haqi", -1, typeof(ParticleSystem));
            Scene("Biology", "CatIdle", biology, typeof(CatIdle));
            Scene("Biology", "CatSleep", -1);
            Scene("Biology", "CatWork", -1, typeof(CatWork));
            Scene("Biology", "信", -1);
            GameObject coquetry = Scene("Biology", "CatCoquetry", biology, typeof(CatCoquetry));
            var cat = coquetry.GetComponent<CatCoquetry>();
            // CatCoquetry gets digit sprites n0..n9 and a Combo prefab with two SpriteRenderer
            // children, a and b.
            cat.numbers = Sprites("n", 10);
            cat.comboNumber = Prefab("Test/Combo", "Combo", typeof(Combo), typeof(Animator));
            Child(cat.comboNumber, "a", typeof(SpriteRenderer));
            Child(cat.comboNumber, "b", typeof(SpriteRenderer));
            Scene("Biology", "CatHead", -1, typeof(CatHead));
            Scene("Biology", "ComboNode", -1);
            Scene("Biology", "combo", -1, typeof(Animator));
            Scene("Biology", "feelWell", -1, typeof(UnityArmatureComponent));

            // Decorate
            GameObject calendar = Scene("Decorate", "CalendaryUnit", decorate, typeof(CalendaryUnit));
            var calendary = calendar.GetComponent<CalendaryUnit>();
            // firstNumber shows the month's first digit and secondNumber its second.
            calendary.firstNumber = Child(calendar, "first", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            calendary.secondNumber = Child(calendar, "second", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            calendary.numbers = Sprites("m", 10);
            calendary.bottom = Child(calendar, "bottom");
            // bottom starts inactive. The release test expects a press to show it and a release
            // elsewhere to hide it again.
            calendary.bottom.SetActive(false);
            GameObject shelf = Scene("Decorate", "CollectionUnit", decorate, typeof(CollectionUnit));
            var collection = shelf.GetComponent<CollectionUnit>();
            // Eight node renderers back the showcase slots, with nodes[i] for slot "_(i+1)"; the
            // drag test reads nodes[2] for "_3".
            collection.nodes = new SpriteRenderer[8];
            for (int i = 0; i < 8; i++)
            {
                collection.nodes[i] = Child(shelf, "node" + i, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            }
            // The sprites follow Items in order, so a shelf node's sprite name equals the item's
            // name.
            collection.propSprites = Array.ConvertAll(Items, n => new Sprite { name = n });
            Scene("Decorate", "WorkbenchUnit", decorate, typeof(WorkbenchUnit));
            Scene("Decorate", "RadioUnit", decorate, typeof(RadioUnit));
            Scene("Decorate", "music", -1, typeof(UnityArmatureComponent));
            Scene("Decorate", "PhoneUnit", decorate, typeof(PhoneUnit));
            Scene("Decorate", "DoorUnit", decorate, typeof(DoorUnit));
            // The window gets eight sprites, window0..window7.
            Scene("Decorate", "Season", decorate, typeof(Season)).GetComponent<Season>().sprites = Sprites("window", 8);
            GameObject point = Scene("Decorate", "SeasonGenericPoint", -1, typeof(SeasonGenericPoint));
            // SeasonGenericPoint spawns its petals from this prefab, which carries 20 petal
            // sprites and a shadow prefab.
            GameObject petal = Prefab("Test/Petal", "Petal", typeof(SpriteRenderer), typeof(Petal));
            petal.GetComponent<Petal>().petalsAtlas = Sprites("petal", 20);
            petal.GetComponent<Petal>().petalShadow = Prefab("Test/PetalShadow", "PetalShadow", typeof(SpriteRenderer));
            point.GetComponent<SeasonGenericPoint>().obj = petal;
            Scene("Decorate", "ShadowPoint", -1);
            // Registered without Scene: it gets its own collider, a fixed place at (0, 3) off the
            // row, and its data on the CatFortune component.
            GameObject lucky = Prefab("ScenePrefab/Decorate/CatFortune", "CatFortune", typeof(CatFortune));
            lucky.layer = decorate;
            lucky.AddComponent<BoxCollider2D>();
            lucky.transform.localPosition = new Vector3(0f, 3f, 0f);
            lucky.GetComponent<CatFortune>().dragonBoneData = Data("CatFortune");
            Prefab("CatFortune/CoinAnimator", "CoinAnimator", typeof(Animator));
            Prefab("CatFortune/coin", "coin", typeof(UnityArmatureComponent), typeof(AwardCoin));
            // The collider comes from the type list, and the TV sits at (3, 3). The tests show and
            // hide its armature child on tap and on panel close.
            GameObject tv = Prefab("ScenePrefab/Decorate/TV", "TV", typeof(TV), typeof(BoxCollider2D));
            tv.layer = decorate;
            tv.transform.localPosition = new Vector3(3f, 3f, 0f);
            Child(tv, "电视机", typeof(UnityArmatureComponent));
            Child(tv, "bottom");
            // A collider with no script, placed at (-3, 3).
            GameObject fan = Prefab("ScenePrefab/Decorate/FC", "FC", typeof(BoxCollider2D));
            fan.layer = decorate;
            fan.transform.localPosition = new Vector3(-3f, 3f, 0f);

            // Achievement
            GameObject banner = Scene("Achievement", "AchievementUnit", achievement, typeof(UnityArmatureComponent), typeof(AchievementUnit));
            // Moved off the row, overriding the x that Scene gave it.
            banner.transform.localPosition = new Vector3(0f, 6f, 0f);
            Scene("Achievement", "发光", -1, typeof(Animator), typeof(SpriteRenderer));
            Scene("Achievement", "成就粒子", -1, typeof(ParticleSystem));
            GameObject frame = Scene("Achievement", "AchievementFrame", achievement, typeof(AchievementFrame));
            // The frame's box starts hidden.
            Child(frame, "box").SetActive(false);

            // Room: the window, floor and furniture sprites Season tints, the weather objects
            GameObject background = Scene("Room", "Background", -1);
            foreach (string name in new[] { "窗户开-亮面", "窗户开-暗面", "地板光-开窗-亮面", "地板光-开窗-暗面", "墙面-暗面-0", "三角柜暗面", "桌-暗面", "三角柜亮面", "桌-亮面", "窗沿-高亮", "窗沿-亮", "桌-亮面2", "椅垫补充" })
            {
                Child(background, name, typeof(SpriteRenderer));
            }
            foreach (string name in new[] { "0", "1", "Hue", "Rain", "Drop", "窗沿-开-积雪", "窗沿-关-积雪", "背景-积雪" })
            {
                Scene("Room", name, -1);
            }
            // Snow gets one child, named flake.
            Child(Scene("Room", "Snow", -1), "flake");

            // The pop-ups the room opens
            GameObject bubble = Form<CatBubblePanel>("CatBubblePanel", typeof(Animator));
            // A Close button, three Bubble buttons each with an image child "a", and a Count text.
            Child(bubble, "Close", typeof(Image), typeof(Button));
            for (int i = 1; i <= 3; i++)
            {
                Child(Child(bubble, "Bubble" + i, typeof(Image), typeof(Button)), "a", typeof(Image));
            }
            Child(bubble, "Count", typeof(RectTransform), typeof(Text));
            foreach (Sprite sprite in Sprites("bubble", 6))
            {
                // The six sprites bubble0..bubble5 are registered as Resources under the bubble
                // panel's folder.
                Resources.Register("撸猫气泡/" + sprite.name, sprite);
            }
            Form<BeginnerGuidance_Cat>("BeginnerGuidance_Cat");
            Form<CoverPanel>("CoverPanel");
            GameObject news = Form<BreakingNews>("BreakingNews");
            news.GetComponent<BreakingNews>().contentHead = Child(news, "Head", typeof(Text)).GetComponent<Text>();
            news.GetComponent<BreakingNews>().content = Child(news, "Content", typeof(Text)).GetComponent<Text>();
            GameObject tvPanel = Form<TVPanel>("TVPanel");
            Child(tvPanel, "Frames");
            Child(tvPanel, "RemoteControl", typeof(Image), typeof(Button));
            Child(tvPanel, "RemoteControlBottom");
            foreach (string name in new[] { "BeginnerGuidance_BreakingNews", "LookAtTheLetterPanel", "MessageBoardPanel", "AccomplishmentPanel" })
            {
                // These forms only need to open; the tests check that they are shown and nothing
                // more.
                Bare(name);
            }
            Showcase();
            GameObject hint = Form<HintWindow>("HintWindow");
            // Confirm() finds btnConfirm by this name, and the door test reads this Text child for
            // the question.
            hint.GetComponent<HintWindow>().text = Child(hint, "Text", typeof(Text)).GetComponent<Text>();
            hint.GetComponent<HintWindow>().GoOut = Child(hint, "GoOut");
            Child(hint, "btnConfirm");
            Child(hint, "btnCancel");
        }

        /// <summary>The collected items, in the showcase's order; item, slot and room sprites carry these names.</summary>
        protected static readonly string[] Items = { "小爸王", "龙珠", "磁带周杰伦", "擎天柱", "PS", "精灵球", "磁带迈克杰克逊" };

        /// <summary>
        /// The showcase: the item list (tag "OtherShowcase", hidden until collected) in a scroll view,
        /// the eight slots "_1".."_8" (tag "OtherShowcase2", stands that wobble), the dragged image.
        /// </summary>
        private static void Showcase()
        {
            GameObject form = Form<OtherShowcasePanel>("OtherShowcasePanel", typeof(RectTransform));
            var panel = form.GetComponent<OtherShowcasePanel>();
            panel.scrollRect = Child(form, "Scroll View", typeof(ScrollRect)).GetComponent<ScrollRect>();
            // Items live under "Scroll View/Content", the path the drag test uses to find them.
            panel.currentItems_Transform = (RectTransform)Child(panel.scrollRect.gameObject, "Content", typeof(RectTransform)).transform;
            panel.leftButton = Child(form, "Left", typeof(Image), typeof(Button)).GetComponent<Button>();
            panel.rightButton = Child(form, "Right", typeof(Image), typeof(Button)).GetComponent<Button>();
            panel.dragging = Child(form, "Dragging", typeof(RectTransform), typeof(Image));
            // The dragged image stays hidden until a drag shows it.
            panel.dragging.SetActive(false);
            panel.draggingSprite = Array.ConvertAll(Items, n => new Sprite { name = n });
            // One hidden item per Items entry, in the same order, each with an Image whose sprite
            // carries the item's name.
            panel.commodityObject = Array.ConvertAll(Items, n =>
            {
                GameObject item = Child(panel.currentItems_Transform.gameObject, n, typeof(Image), typeof(Swing));
                item.tag = "OtherShowcase";
                item.GetComponent<Image>().sprite = new Sprite { name = n };
                item.SetActive(false);
                return item;
            });
            // draggingImage[i] is the Image of slot "_(i+1)".
            panel.draggingImage = new Image[8];
            for (int i = 0; i < 8; i++)
            {
                GameObject slot = Child(form, "_" + (i + 1), typeof(Image), typeof(Animator), typeof(ExhibitionStand));
                slot.tag = "OtherShowcase2";
                panel.draggingImage[i] = slot.GetComponent<Image>();
            }
        }

        /// <summary>A pop-up's prefab with its script, at UIPrefab/{name}.</summary>
        protected static GameObject Form<T>(string name, params Type[] more) where T : BaseUIForm
        {
            // The listed components come first and the form script T last; for example,
            // CatBubblePanel gets an Animator, then its own script.
            var types = new Type[more.Length + 1];
            more.CopyTo(types, 0);
            types[more.Length] = typeof(T);
            return Prefab("UIPrefab/" + name, name, types);
        }

        /// <summary>A bare form standing for a pop-up whose own job is tested elsewhere.</summary>
        protected static void Bare(string name)
        {
            // Carries only BaseUIForm, so opening it runs no form-specific code.
            Prefab("UIPrefab/" + name, name, typeof(BaseUIForm));
        }
    }
}
