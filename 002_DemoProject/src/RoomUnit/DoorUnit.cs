/*
 * Handles the room door. A click starts a cooldown, then either broadcasts "open" and "roleRead"
 * when isGoHome is set, or shows a hint window chosen by the stored stamina ratio. Frame events of
 * the door armature toggle isGoHome on "open1" and fade back to "close" on "open2". From the
 * second "close2" onward they also broadcast "DoorUnit" and play the closing sound. The cooldown
 * only runs down in UnitUpdate.
 */
namespace RoomUnit
{
    using UnityEngine;
    using DragonBones;

    public sealed class DoorUnit : UnitDragonBones, IUnitAction{
        private bool isGoHome = false;
        private bool isFirstOpenDoor = false;
        private bool isClickDoor = false;
        private float timer = 0;
        private float timerCount = 3;

        private UnitEventClass<bool> unitEvent;

        public override void Init(UnitManager manager) {
            base.Init(manager);

            armature = BuildDragonBone("Door", gameObject, false);
            armature.sortingOrder = 5;
            armature.armature.flipX = true;
            armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);

            PlayAnimation("close", 1);

            unitEvent = new UnitEventClass<bool>();
            unitEvent.SetValue(true);

            // Overrides the field's initial 3, so the click cooldown lasts four seconds.
            timerCount = 4;
        }
               
        //4秒点击CD
        public void UnitUpdate() {
            if (!isClickDoor)
            {
                return;
            }

            // Time only accumulates while a click is blocking. After a click, further clicks are
            // ignored until the summed deltaTime passes 4. The timer then restarts from zero for
            // the next click.
            timer += Time.deltaTime;

            if (timer > timerCount) {
                timer = 0;
                isClickDoor = false;
            }
        }
              
        public void PlayAnimation(string name, int playTime=1) {
            armature.animation.Play(name, playTime);
        }

        public override void MouseUp() {
            if (isClickDoor)
            {
                return;
            }

            // The cooldown starts before any branch, so every accepted click blocks the next one
            // for four seconds, including clicks that only show a hint.
            isClickDoor = true;

            if (isGoHome) {
                Singleton<UnitUIManager>.Instance.SendMessage("doubleReply", "DOUBLE_REPLY_BOOL", "1");

                //通知其他单元门（第二次点击门）
                Singleton<EventManager>.Instance.DispatchEvent("open", unitEvent.SetValue(true));
                Singleton<EventManager>.Instance.DispatchEvent("roleRead", new UnitEventClass<bool>().SetValue(true));
                return;
            }

            // The go-out prompt appears only when stamina is below half its maximum. With a max of
            // 100, a value of 40 gives 50 > 40 and prompts, while 60 falls through to the rest
            // hint.
            if (PlayerPrefs.GetFloat("PhysicalPowerMax") * 0.5f > PlayerPrefs.GetFloat("PhysicalPower")) {
                Singleton<UnitUIManager>.Instance.ShowUIForms("HintWindow");
                Singleton<UnitUIManager>.Instance.SendMessage("hint", "HINT", "是否要出门（双倍回复体力）?");
                return;
            }

            Singleton<UnitUIManager>.Instance.ShowUIForms("HintWindow");
            Singleton<UnitUIManager>.Instance.SendMessage("hint", "HINT", "您现在体力充沛，\n晚点再出门玩吧！");
        }

        public void GameStartRoleToOut() {
            isGoHome = true;
            Singleton<EventManager>.Instance.DispatchEvent("DoorUnit", null);
        }

        protected override void OnDBAnimationEvent(string type, EventObject eventObject) {
            switch (eventObject.name) {
                case "open1":
                    isGoHome = !isGoHome;
                    break;
                case "open2":
                    armature.animation.FadeIn("close", 1, 1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
                    break;
                case "close2":
                    // The first "close2" after Init only sets the flag; only later closes notify
                    // listeners and play the sound.
                    if (!isFirstOpenDoor) {
                        isFirstOpenDoor = true;                        
                    }
                    else {
                        //通知其他需要监听该事件的地方
                        Singleton<EventManager>.Instance.DispatchEvent("DoorUnit", null);
                        UnitySingleton<AudioManager>.Instance.PlayEffectAudio("关门");
                    }
                    break;
            }
        }
    }
}
