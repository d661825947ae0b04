/*
 * Coordinates the room's cat units (idle, work, coquetry) and the character unit in response to
 * named events from the EventManager singleton. The listeners set shared flags such as whether the
 * character is in the room, whether the timer is enabled and whether a UI is open, and these flags
 * drive a timer loop. EnableCoquetry starts EnableCoquetryAsync, which waits, rolls against
 * _threshold, and then either shows the coquetry cat through CoquetryInit or defers the showing
 * until the UI closes. CoquetryCallback ends each showing and restarts the loop. AddActionObj has
 * to run before RegisterEvent, because RegisterEvent reads _isTutorial when it decides which
 * listeners to add.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using DragonBones;
using UnityEngine;

namespace RoomUnit
{
    public sealed class ActionManager : IUnitRegisterEvent
    {
        public CatIdle catIdle;
        public CatWork catWork;
        public CatCoquetry catCoquetry;
        public RoleUnit roleUnit;
        // 触发概率 (0 到 1 之间的值)
        private float _threshold = 0.5f; // 这里可以调整触发概率
        private bool _isTutorial;
        private bool _isRoleInRoom;
        private bool _isEnableJudge;
        private bool _isUIOpen;
        private bool _isRandom;
        private bool isTenMinutes;
        private bool _isFiveMinutes;
        private float _time;
        private int _longDelay;
        private bool _isUICb;
        private bool _isFirstTouch;
        private bool _isUseTouch;
        /// <summary>
        /// Cancelled by the "open" event or when the timer is disabled. A cancelled source cannot
        /// be reused, so EnableCoquetry replaces it before it starts another wait.
        /// </summary>
        private CancellationTokenSource _cts;
        private int _millisecondsDelay;
        private GameManager _gameManager;

        public ActionManager(GameManager gameManager)
        {
            _gameManager = gameManager;
            _cts = new CancellationTokenSource();
            // The first waits are one minute long. _longDelay (30 minutes) replaces this once the cat
            // has appeared through the roll and been touched.
            _millisecondsDelay = (int) TimeSpan.FromMinutes(1).TotalMilliseconds;
            _longDelay = (int)TimeSpan.FromMinutes(30).TotalMilliseconds;
        }

        /// <summary>
        /// Looks up the unit components from the UnitManager and resets the flags that gate the
        /// timer. The transform argument is not used.
        /// </summary>
        public void AddActionObj(Transform transform)
        {
            catIdle = _gameManager.UnitManager.GetUnitComponents<CatIdle>();
            catWork = _gameManager.UnitManager.GetUnitComponents<CatWork>();
            catCoquetry = _gameManager.UnitManager.GetUnitComponents<CatCoquetry>();
            roleUnit = _gameManager.UnitManager.GetUnitComponents<RoleUnit>();
            // The tutorial applies only while the "FTC" key is absent. The "catTutorial" listener
            // writes that key, so on later runs the tutorial listeners are not registered.
            _isTutorial = !PlayerPrefs.HasKey("FTC");
            _isRoleInRoom = false;
            _isRandom = false;
            _isEnableJudge = false;
        }

        /// <summary>
        /// Each listener casts obj to UnitEventClass of the expected type, so a sender must
        /// dispatch that exact type or the cast throws.
        /// </summary>
        public void RegisterEvent()
        {
            //角色系统控制事件
            Singleton<EventManager>.Instance.AddEventListener("roleSeason", (name, obj) =>
            {
                var unitEvent = (UnitEventClass<int>)obj;
                roleUnit.SeasonEnable(unitEvent.Value);
            });
            Singleton<EventManager>.Instance.AddEventListener("sleep", (name, obj) =>
            {
                var unitEvent = (UnitEventClass<bool>) obj;
                if (unitEvent.Value)
                {
                    roleUnit.RoleSleep();
                } else {
                    roleUnit.RoleSober();
                }
            });
            Singleton<EventManager>.Instance.AddEventListener("qiufuck", (name, obj) =>
            {
                var unitEvent = (UnitEventClass<bool>) obj;
                // This event is the on/off switch for the timer. With true, EnableCoquetry starts
                // a wait if the character is in the room; with false, it cancels the pending one.
                _isEnableJudge = unitEvent.Value;
                EnableCoquetry();
            });
            //自言自语事件
            Singleton<EventManager>.Instance.AddEventListener("RadioUnit", (name, obj) =>
            {
                var unitEvent = (UnitEventClass<bool>)obj;
                if(unitEvent.Value){
                    roleUnit.PlayAnimation("skr", -1);
                }else{
                    roleUnit.GotoAndPlayByTime("gay");
                }
            });
            //门的事件
            Singleton<EventManager>.Instance.AddEventListener("open", (name, obj) =>
            {
                _gameManager.UnitManager.GetUnitComponents<DoorUnit>().PlayAnimation("open", 1);
                var unitEvent = (UnitEventClass<bool>)obj;
                // A false value means the character leaves. The flag is cleared and the source
                // cancelled, so the pending wait ends without showing the cat.
                if (!unitEvent.Value)
                {
                    _isRoleInRoom = false;
                    _cts.Cancel();
                    catIdle.PlayDBAnimation("boom");
                    catIdle.RoleOut(true);
                }
                else
                {
                    catWork.PlayDBAnimation("jump");
                }
            });
            // Toggles the character. Hiding sends the cat to work. Showing sends the idle cat out
            // and calls RoleOpenCatCoquetry, which marks the character as in the room and starts
            // the timer.
            Singleton<EventManager>.Instance.AddEventListener("DoorUnit", (name, obj)=> {
                if (roleUnit.IsShown)
                {
                    roleUnit.HideUnit();
                    SwitchWork();
                }
                else
                {
                    roleUnit.ShowUnit();
                    catIdle.RoleOut(false);
                    RoleOpenCatCoquetry();
                }
                _gameManager.UnitManager.GetUnitComponents<WorkbenchUnit>().unitEvent.SetValue(roleUnit.IsShown);
            });
            Singleton<EventManager>.Instance.AddEventListener("coquetrySound", (name, obj) =>
            {
                _isUIOpen = ((UnitEventClass<bool>)obj).Value;
                // A showing deferred while the UI was open (_isUICb) happens here once the UI
                // closes, with sound.
                if (!_isUIOpen && _isUICb)
                {
                    _isUICb = false;
                    CatHelper.IsPalySound = true;
                    CoquetryInit(CoquetryCallback);
                }
            });
            // Same as "coquetrySound" but silent. Opening the UI also mutes the cat immediately.
            Singleton<EventManager>.Instance.AddEventListener("coquetryNoSound", (name, obj) =>
            {
                _isUIOpen = ((UnitEventClass<bool>)obj).Value;
                if (_isUIOpen)
                {
                    CatHelper.IsPalySound = false;
                }
                else if (_isUICb)
                {
                    _isUICb = false;
                    CatHelper.IsPalySound = false;
                    CoquetryInit(CoquetryCallback);
                }
            });

            if (_isTutorial)
            {
                Singleton<EventManager>.Instance.AddEventListener("catTutorial", (name, obj) =>
                {
                    _isTutorial = false;
                    PlayerPrefs.SetString("FTC", string.Empty);
                });
                Singleton<EventManager>.Instance.AddEventListener("firstTouch", (name, obj) =>
                {
                    catCoquetry.PlayDBAnimation("qiufuck");
                    catCoquetry.MouseUp();
                });
            }
            Singleton<EventManager>.Instance.AddEventListener("roleToOut", (name, obj) =>
            {
                Singleton<EventManager>.Instance.DispatchEvent("roleRead", new UnitEventClass<bool>().SetValue(false));
                _gameManager.UnitManager.GetUnitComponents<DoorUnit>().GameStartRoleToOut();
                // Removes itself, so the character leaves this way only once.
                Singleton<EventManager>.Instance.RemoveEventListener("roleToOut");
            });
            Singleton<EventManager>.Instance.AddEventListener("useCatTouch", (name, obj) =>
            {
                // Marks this showing as touch-triggered, so CoquetryCallback dispatches
                // "coquetrySound" instead of restarting the timer.
                _isUseTouch = true;
                // The bubble has already taken the touch off "RolledCatNumber", so the cat comes
                // whenever the character is in the room.
                _isRoleInRoom = roleUnit.State == RoleState.Room;
                CoquetryInit(CoquetryCallback);
            });
        }

        /// <summary>
        /// 角色是否在屋内
        /// </summary>
        public void RoleOpenCatCoquetry()
        {
            _isRoleInRoom = true;
            EnableCoquetry();
        }

        private void SwitchIdle()
        {
            if (catWork.IsShown)
            {
                catWork.HideUnit();
            }

            if (catCoquetry.IsShown)
            {
                catCoquetry.HideUnit();
            }

            catIdle.SwitchIdle();
        }
        
        public void SwitchWork()
        {
            if (catCoquetry.IsPlay)
            {
                catCoquetry.OpenUIStopAnimation();
            }
            catIdle.HideUnit();
            catIdle.HideCatSleep();
            catCoquetry.HideUnit();
            catCoquetry.ResetCatCoquetry();
            catCoquetry.CatCoquetryEnd();
            // The callback runs when the work animation ends and returns the cat to idle.
            catWork.Work((isTouch) =>
            {
                SwitchIdle();
            });
        }

        private void CoquetryInit(CatHandler handler)
        {
            if (!_isRoleInRoom)
            {
                return;
            }
            // Clearing the flag stops repeated showings. It also makes EnableCoquetry and any
            // pending wait do nothing until the appearance's callback or RoleOpenCatCoquetry sets
            // it again.
            _isRoleInRoom = false;
            catIdle.HideUnit();
            catIdle.HideCatSleep();
            catCoquetry.ShowUnit();
            catCoquetry.PlayAnimation("qiufuck", handler);
            if (_isTutorial) {
                Singleton<UnitUIManager>.Instance.ShowUIForms("BeginnerGuidance_Cat");
                catCoquetry.ResetAniamtion();
            }
        }

        /// <summary>
        /// Handler given to CatCoquetry.PlayAnimation. isTouch tells whether the player touched the
        /// cat during the showing.
        /// </summary>
        private void CoquetryCallback(bool isTouch)
        {
            if (isTouch)
            {
                //玩家触摸过一次猫咪
                if (!_isFirstTouch)
                {
                    _isFirstTouch = true;
                }
            }
            else
            {
                // An untouched showing before any first touch clears _isRandom, so the next wait
                // rolls against _threshold again.
                if (!_isFirstTouch && _isRandom)
                {
                    _isRandom = false;
                }
            }
            catCoquetry.HideUnit();
            catIdle.ShowUnit();
            // The appearance is over: the timer runs on while the character is still in the room.
            _isRoleInRoom = roleUnit.State == RoleState.Room;
            //判断是否是click
            if (!_isUseTouch)
            {
                EnableCoquetry();
            }
            else
            {
                _isUseTouch = false;
                Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", new UnitEventClass<bool>().SetValue(false));
            }
        }

        //计时器
        private void EnableCoquetry()
        {
            if (!_isRoleInRoom)
            {
                return;
            }
            // _isEnableJudge is set only by the "qiufuck" event.
            if (_isEnableJudge)
            {
                // Once the cat has passed the roll and been touched, each later wait uses
                // _longDelay. The value is never set back to one minute.
                if (_isRandom && _isFirstTouch)
                {
                    _millisecondsDelay = _longDelay;
                }

                if (_cts.IsCancellationRequested)
                {
                    _cts = new CancellationTokenSource();
                }
                
                EnableCoquetryAsync();
            }
            else
            {
                _cts.Cancel();
            }
        }

        private async void EnableCoquetryAsync()
        {
            if (_cts.IsCancellationRequested)
            {
                return;
            }
            // The wait belongs to the source current when it starts. Once that source is cancelled
            // this chain ends; EnableCoquetry starts a new one with a new source.
            CancellationTokenSource cts = _cts;
            // isReady is false when the source was cancelled, the timer disabled or the character
            // left. EnableCoquetry then either returns or cancels, so the loop stops.
            bool isReady = await WaiteCoquetryAsync();
            if (cts.IsCancellationRequested)
            {
                return;
            }
            if (isReady)
            {
                // The roll is made only while _isRandom is false. For example, a roll of 0.3 is at
                // or below the 0.5 threshold, so the chain waits again; a roll of 0.8 sets
                // _isRandom and the cat shows. Later waits skip the roll until CoquetryCallback
                // clears _isRandom.
                if (!_isRandom)
                {
                    var targetValue = UnityEngine.Random.value;
                    if(targetValue <= _threshold)
                    {
                        EnableCoquetry();
                        return;
                    }
                    else
                    {
                        _isRandom = true;
                    }
                }
                if (!_isUIOpen)
                {
                    CoquetryInit(CoquetryCallback);
                }
                else
                {
                    // An open UI defers the showing. The "coquetrySound" and "coquetryNoSound"
                    // listeners perform it once the UI closes.
                    _isUICb = true;
                }
            }
            else
            {
                EnableCoquetry();
            }
        }
        
        private async Task<bool> WaiteCoquetryAsync()
        {
            // The token is not passed to Task.Delay, so a cancel only takes effect after the full
            // delay ends and EnableCoquetryAsync checks the source this wait started with.
            await Task.Delay(_millisecondsDelay);
            // These conditions are read after the delay, so a change during the wait still stops
            // the showing.
            if (!_cts.IsCancellationRequested && _isEnableJudge && _isRoleInRoom)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
