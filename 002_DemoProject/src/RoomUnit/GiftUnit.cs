/*
 * Hands out a takeout gift through the network at lunch and evening hours. When the hour is 12 or
 * 18 to 20, UnitUpdate asks for a gift if none was ever received or a full day has passed, sending
 * a GiftPkg that carries the current ticks. ReceiveMsg, registered in Init, checks the hour in the
 * reply's ticks, shows a random food and its glow sprite, and saves the receive time. If nothing
 * is accepted within ten seconds, the request flag is cleared so the request can be sent again. A
 * click after acceptance hides the food and sends a "tili" message with "20".
 */
using Server;
using System;
using UnityEngine;

namespace RoomUnit
{
    public sealed class GiftUnit : UnitComponent, IServerHandler,IUnitAction
	{
        public GameObject food;
        private bool _isGetGift;
        private bool _isAcquireGift;
        private float _giftTime;
        private const float TIMEDOUT = 10;

        /// <summary>
        /// Appended to the food name to load the glow sprite, e.g. "TakeOutFood/炒饭" and
        /// "TakeOutFood/炒饭外发光".
        /// </summary>
        private string _bottomSuffix = "外发光";
        private string[] _bottomNames;
        private string filePath = "TakeOutFood/";

        private PlayerData _playerData;

        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            // Each name must match a sprite under filePath, both alone and with _bottomSuffix
            // added.
            _bottomNames = new string[] { "炒饭", "过桥米线", "煎饼果子", "盒饭" };
            //连接socket，注册服务监听
            UnitySingleton<Network>.Instance.AddServiceListener(ProtocolFlag.Gift, ReceiveMsg);

            _playerData = GameData.GetData<PlayerData>();

            UnitySingleton<Network>.Instance.ConnectServer(null);
        }

        /// <summary>
        /// 物体每帧刷新
        /// </summary>
        public void UnitUpdate()
        {
            if (!_isGetGift) {
                // && binds tighter than ||, so this is true for hour 12 or for hours 18 through
                // 20, i.e. 18:00 to 20:59.
                if (System.DateTime.Now.Hour == 12 || System.DateTime.Now.Hour >= 18 && System.DateTime.Now.Hour <= 20) {
                    // Days counts whole days only. Example: last gift yesterday at 12:30 and now
                    // 12:10 gives 23h40m, so Days is 0 and no request is sent.
                    TimeSpan timer = TimeSpan.FromTicks(DateTime.Now.Ticks - _playerData.takeOutTimer);
                    int day = timer.Days;
                    // A zero timer means no gift was ever received, so a request is sent. Otherwise
                    // at least one full day must pass since the last gift.
                    if (_playerData.takeOutTimer == 0 || day >= 1) {
                        // Set before connecting, so later frames skip this branch while the reply
                        // is pending; it also lets MouseDown through.
                        _isGetGift = true;
                        UnitySingleton<Network>.Instance.ConnectServer(() =>
                        {
                            GiftPkg pkg = new GiftPkg();
                            CmdPackge msg = CmdPkgPool.GetCmdPkg(ProtocolFlag.Gift, pkg);

                            msg.pkg.pkg = new GiftPkg
                            {
                                ticks = DateTime.Now.Ticks
                            };
                            UnitySingleton<Network>.Instance.SendPkg(msg);
                        });
                    }
                }
            } else {
                if (!_isAcquireGift) {
                    //超时没响应，或者没想应。
                    _giftTime += Time.deltaTime;
                    // Once TIMEDOUT seconds pass without an accepted gift, the request can be sent
                    // again if the hour is still in the window.
                    if (_giftTime >= TIMEDOUT) {
                        _giftTime = 0;
                        _isGetGift = false;
                    }
                }
            }
        }

        public override void MouseDown()
        {
            //只有有礼物了，才能够点击。
            if (_isGetGift) {
                base.MouseDown();
            }
        }

        public override void MouseUp()
        {
            base.MouseUp();
            //如果还没接受，return
            if (!_isAcquireGift) {
                return;
            }
            //将参数设置回初始值
            _giftTime = 0;
            // Clearing all three flags restarts the daily check; takeOutTimer, saved in
            // ReceiveMsg, still blocks a new request for a day.
            _isAcquireGift = false;
            _isGetGift = false;

            if (food.activeSelf) {
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("压缩饼干");
                food.SetActive(false);
                _isGetGift = false;
                Singleton<UnitUIManager>.Instance.SendMessage("PhysicalPower", "tili", new string[] { "tili", "20" });
            }
        }

        public void SendMessage(CmdPackge packge)
        {

        }

        public void ReceiveMsg(CmdPackge package)
        {
            //已经收到礼物，return
            if (_isAcquireGift || food.activeSelf) {
                return;
            }
            //12点或者 18 - 20点 收到外卖礼物。
            ProtocolPkg pkg = package.pkg;
            System.DateTime time = new DateTime((pkg.pkg as GiftPkg).ticks);
            int hour = time.Hour;
            // A reply whose ticks fall outside the window is dropped, and _isAcquireGift stays
            // false, so the UnitUpdate timeout resets the request.
            if (hour == 12 || hour >= 18 && hour <= 20) {
                _isAcquireGift = true;
                // The integer Random.Range excludes its upper bound, so any of the four names can
                // be picked.
                string giftName = _bottomNames[UnityEngine.Random.Range(0, _bottomNames.Length)];
                //将随机的外卖礼物显示出来。
                (food.GetComponent<SpriteRenderer>()).sprite = (Sprite)ResourcesHelper.Load(filePath + giftName, typeof(Sprite));
                bottom.GetComponent<SpriteRenderer>().sprite = (Sprite)ResourcesHelper.Load(filePath + giftName + _bottomSuffix, typeof(Sprite));
                food.SetActive(true);
                // The local receive time is stored, not the package's ticks; the one-day check in
                // UnitUpdate counts from it.
                _playerData.takeOutTimer = DateTime.Now.Ticks;
                GameData.SaveData(typeof(PlayerData));
            }
        }
    }
}
