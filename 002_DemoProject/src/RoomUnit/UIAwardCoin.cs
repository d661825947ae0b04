/*
 * Plays a coin-award animation. Each SetCoin places the object below a target, activates it and
 * plays the animation once. The ding2 frame event plays a sound and deactivates the object again.
 */
using UnityEngine;
using DragonBones;

namespace RoomUnit
{
    public class UIAwardCoin : UnitDragonBones
    {
        public UIAwardCoin()
        {
        }

        //是否激活
        public bool IsActive
        {
            get { return this.gameObject.activeSelf; }
        }

        private void Start()
        {
            armature = GetComponent<UnityArmatureComponent>();

            armature.animation.Play("ding", 1);
            armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);
        }

        protected override void OnDBAnimationEvent(string type, EventObject eventObject)
        {
            if (eventObject.name == "ding1")
            {
            }
            else if (eventObject.name == "ding2")
            {
                //播放音频
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("金币获得");

                this.gameObject.SetActive(false);
            }
        }

        public void SetCoin(Transform pos)
        {
            SetPos(pos);
            this.gameObject.SetActive(true);

            armature.animation.Play("ding", 1);
        }

        public  void SetPos(Transform pos)
        {
            this.gameObject.transform.SetParent(pos.parent);

            var localPos = pos.localPosition;
            // The coin takes the target's parent, so both local positions share one space: a
            // target at (20, 300) puts the coin at (20, 200).
            localPos.y -= 100;
            this.gameObject.transform.localPosition = localPos;
        }
    }
}
