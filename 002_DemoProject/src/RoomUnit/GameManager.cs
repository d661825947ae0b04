/*
 * Boots the room scene and routes touch input to the unit system. Awake registers for the
 * "loadScene" event, starts the services and adds a SceneManager component that loads the scene
 * prefabs. When that event arrives, LoadSceneFinish builds UnitManager and ActionManager, wires
 * the event listeners and marks loading finished. Update stays idle until loading has finished,
 * the tutorial is off and "begin" has fired. It then ticks UnitManager and, while touch is
 * enabled, pairs each press with its release through the ray layer chain. Other components toggle
 * touch through TouchEnable and CatTouchEnable.
 */
using MiniGame;
using System.Collections.Generic;
using BRARILIO;
using FilterWord;
using UnityEngine;

namespace RoomUnit
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// True means touch is accepted. It is set by the "openPanel" event, TouchEnable and
        /// LoadSceneFinish, and Update ignores presses while it is false.
        /// </summary>
        private bool isPanel;
        /// <summary>
        /// When true, only a press on "CatCoquetry(Clone)" is kept and any other hit is dropped.
        /// </summary>
        private bool isCatTouch;
        /// <summary>
        /// Name of the object hit on press, held until release so the two can be compared; empty
        /// means no press is pending.
        /// </summary>
        private string touchObjName;

        private Vector2 rayPos;
        private RaycastHit2D hit;

        private RayRequest rayRequest;
        private AchievementLayer achievementLayer;
        private UnitLayer unitLayer;
        private DecorateLayer decorateLayer;
        private MiniGameManager _minigameManager;

        private List<IUnitAction> unitActions = new List<IUnitAction>();

        private PlayerData playerData;
        /// <summary>
        /// Reference resolution passed to GameAdaptive.ScreenAdaptive.
        /// </summary>
        private readonly float width = 1080;
        private readonly float height = 1920;

        private bool isLoadFinish;

        public bool IsTutorial { get; private set; }
        public bool IsBegin { get; private set; }

        public UnitManager UnitManager { get; private set; }
        public ActionManager ActionManager { get; private set; }
        public Transform RoomNode { get; private set; }
        public Transform BiologyNode { get; private set; }
        public Transform DecorateNode { get; private set; }

        private void Awake()
        {
            // Registered before SceneManager is added below, because that component dispatches
            // "loadScene" once all prefabs are loaded.
            Singleton<EventManager>.Instance.AddEventListener("loadScene", LoadSceneFinish);
            UIManager.GetInstance().ShowUIForms("LoadInterface");

            InitRayRequset();

            RoomNode = transform.Find("Room");
            BiologyNode = transform.Find("UnitManager/Biology");
            DecorateNode = transform.Find("UnitManager/Decorate");

            // Starts loading the scene prefabs under the Decorate, Biology, Achievement, Room and
            // Collider2D objects.
            gameObject.AddComponent<SceneManager>();

            ADHelper.TGInit();
            UnitySingleton<MobShare>.Instance.Init();
            UmengHelper.Init();
            UnitySingleton<Network>.Instance.Init();
            FilterHandler.LoadText(((TextAsset)(Resources.Load("屏蔽词库"))).text);

            playerData = GameData.GetData<PlayerData>();
        }

        private void LoadSceneFinish(string name, object obj)
        {
            GameAdaptive.ScreenAdaptive(transform, width, height);
            UnitySingleton<AudioManager>.Instance.PlayBgmAudio("主页BGM", true);

            // Created here rather than in Awake, so they are only built after the scene prefabs
            // have been loaded.
            UnitManager = new UnitManager(this);
            ActionManager = new ActionManager(this);

            RegisterEvent();
            UnitManager.RegisterEvent();
            UnitManager.AddComponentsInChildren(transform.Find("UnitManager"));
            UnitManager.LoadData();

            ActionManager.AddActionObj(transform.Find("ActionManager"));
            ActionManager.RegisterEvent();

            SequentialManager sequentialManager = new SequentialManager();
            sequentialManager.Start();
            // Runs after the sequential manager has started, and before touch is enabled and
            // loading is marked finished.
            AchievementDataConvertStoryData();
            isPanel = true;
            Singleton<UnitUIManager>.Instance.SendMessage("LoadInterface", null, null);
            // Set last, so Update cannot reach UnitManager or ActionManager before they exist.
            isLoadFinish = true;
        }

        private void RegisterEvent()
        {
            Singleton<EventManager>.Instance.AddEventListener("begin", (name, obj) =>
            {
                IsBegin = true;
                UnitySingleton<AudioManager>.Instance.PlayBgmAudio("BGM", true);
                // The listener removes itself, so only the first "begin" switches the music and
                // sets IsBegin.
                Singleton<EventManager>.Instance.RemoveEventListener("begin");
            });

            Singleton<EventManager>.Instance.AddEventListener("tutorial", (name, obj) =>
            {
                IsTutorial = ((UnitEventClass<bool>)obj).Value;
                // Stays registered while tutorial events report true. The first false removes it,
                // leaving IsTutorial false for good.
                if (!IsTutorial) { Singleton<EventManager>.Instance.RemoveEventListener("tutorial"); }
            });
            Singleton<EventManager>.Instance.AddEventListener("openPanel", (name, obj) =>
            {
                isPanel = ((UnitEventClass<bool>)obj).Value;
                // Disabling touch drops any pending press, so a later release is ignored.
                if (!isPanel) { touchObjName = string.Empty; }
            });

            Singleton<EventManager>.Instance.AddEventListener("miniGame", (name, obj) =>
            {
                // MiniGameManager is added on the first request and reused afterwards.
                if (_minigameManager == null)
                { _minigameManager = gameObject.AddComponent<MiniGameManager>(); }
                _minigameManager.CreateMiniGame(((UnitEventClass<string>)obj).Value);
            });
        }

        /// <summary>
        /// Builds the ray chain with achievementLayer at its head, then unitLayer, then
        /// decorateLayer. Update queries only the head.
        /// </summary>
        private void InitRayRequset()
        {
            rayRequest = new RayRequest();
            achievementLayer = new AchievementLayer();
            unitLayer = new UnitLayer();
            decorateLayer = new DecorateLayer();
            achievementLayer.nextRayProcess = unitLayer;
            unitLayer.nextRayProcess = decorateLayer;
        }
        #region 触摸控制
        private void Update()
        {
            if (!isLoadFinish) return;
            if (IsTutorial) return;
            if (!IsBegin) return;            
            // UnitManager keeps updating even while touch is disabled below.
            if (UnitManager != null)
            {
                UnitManager.Update();
            }
            if (!isPanel) { return; }//弹窗期间禁用拖拽功能

            if (Input.GetMouseButtonDown(0))
            {
                rayRequest.RayStart();
                touchObjName = achievementLayer.ProcessRequest(rayRequest);
                if (!string.IsNullOrEmpty(touchObjName))
                {
                    // In cat-touch mode a press on any other object is cleared, so its release is
                    // ignored as well.
                    if (isCatTouch)
                    {
                        if (touchObjName.Equals("CatCoquetry(Clone)"))
                        {
                            UnitManager.MouseDown(touchObjName);
                        }
                        else { touchObjName = string.Empty; }
                    }
                    else { UnitManager.MouseDown(touchObjName); }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                rayRequest.RayStart();
                // The ray is cast before this check, but with no pending press the release does
                // nothing.
                if (string.IsNullOrEmpty(touchObjName)) { return; }
                // A release counts only if the ray hits the same object as the press. For example,
                // press on A and release on B gives MouseUpFail(A).
                if (touchObjName.Equals(achievementLayer.ProcessRequest(rayRequest)))
                {
                    UnitManager.MouseUp(touchObjName);
                }
                else
                {
                    UnitManager.MouseUpFail(touchObjName);
                }
                // Cleared after either outcome, so the next press starts fresh.
                touchObjName = string.Empty;
            }
        }

        public void TouchEnable(bool isEnable)
        {
            isPanel = isEnable;
        }

        public void CatTouchEnable(bool isEnable)
        {
            isCatTouch = isEnable;
        }
        #endregion

        /// <summary>
        /// Seeds story progress from achievements once. It acts only when no story data exists and
        /// achievements are present, and each achievement with a non-empty name becomes a completed
        /// story entry. For example, three achievements with one blank name add two entries.
        /// </summary>
        private void AchievementDataConvertStoryData()
        {
            if (GameData.GetData<StoryProcessData>().StoryDatas.Count == 0 && AchievementHelper.AchievementInfos.Count > 0)
            {
                foreach (var item in AchievementHelper.AchievementInfos)
                {
                    if (!string.IsNullOrEmpty(item.name))
                    {
                        StoryDataComponent storyData = new StoryDataComponent()
                        {
                            storyName = item.name,
                            result = true,//反正进度凑不，默认完成吧
                        };
                        GameData.GetData<StoryProcessData>().AddStoryData(storyData);
                    }
                }
            }
        }
    }
}
