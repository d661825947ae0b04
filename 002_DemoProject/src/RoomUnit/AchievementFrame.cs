/*
 * Clickable unit that caches its first child on Init and opens the AccomplishmentPanel UI form
 * when the mouse is released.
 */
using UnityEngine;

namespace RoomUnit
{
    public class AchievementFrame : UnitComponent
    {
        private GameObject _boxObj;

        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            _boxObj = transform.GetChild(0).gameObject;
        }

        public override void MouseDown()
        {
            base.MouseDown();
        }

        public override void MouseUp()
        {
            base.MouseUp();
            Singleton<UnitUIManager>.Instance.ShowUIForms("AccomplishmentPanel");
        }
    }
}
