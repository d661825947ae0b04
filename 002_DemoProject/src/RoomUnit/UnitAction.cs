/*
 * Abstract base for units that can be shown and hidden. Visibility is the GameObject's own active
 * flag, so an inactive parent can hide a unit that still reports being shown.
 */
using UnityEngine;

namespace RoomUnit
{
    public abstract class UnitAction : UnitDragonBones, IUnitHandler
    {
        protected UnitAction()
        {
        }

        //是否显示
        public bool IsShown
        {
            get { return this.gameObject.activeSelf; }
        }

        //隐藏单位
        public virtual void HideUnit()
        {
            this.gameObject.SetActive(false);
        }

        //显示单位
        public virtual void ShowUnit()
        {
            this.gameObject.SetActive(true);
        }
    }
}
