/*
 * Runs a television unit. Init finds the animated child, hides it and records the purchase. A
 * mouse release opens the TV panel and shows the animation.
 */
using UnityEngine;
using DragonBones;

namespace RoomUnit
{
    public class TV : UnitComponent
    {
        private UnityArmatureComponent _armature;

        public TV()
        {
        }

        public override void Init(UnitManager manager)
        {
            base.Init(manager);

            _armature = transform.Find("电视机").GetComponent<UnityArmatureComponent>();

            TVClose();
            Buy();
        }

        //购买电视机
        public void Buy()
        {
            // A bottom that is already set ends the call, so the save and the listener removal run
            // only once. A bottom assigned in the inspector skips them entirely.
            if (bottom != null)
            {
                return;
            }

            bottom = transform.Find("bottom").gameObject;
            GameData.GetData<TVData>().isBuyTv = true;
            GameData.SaveData(typeof(TVData));

            //只有第一次才会购买
            Singleton<EventManager>.Instance.RemoveEventListener(UnitEventName.BUY_TV);
        }

        public void TVClose()
        {
            _armature.gameObject.SetActive(false);
        }

        public override void MouseDown()
        {
            base.MouseDown();
        }

        public override void MouseUp()
        {
            base.MouseUp();

            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("电视按键");

            // ShowUIForms sends the menu message before showing the form.
            Singleton<UnitUIManager>.Instance.ShowUIForms("TVPanel");
            _armature.gameObject.SetActive(true);
            _armature.animation.Play("电视机", -1);
        }
    }
}
