/*
 * Base of the room units. Init stores the manager. The bottom object works as a press highlight:
 * it is shown on mouse down and hidden on mouse up or on a failed release.
 */
using UnityEngine;

namespace RoomUnit
{
    public abstract class UnitComponent : MonoBehaviour, IMouseEvent
    {
        //底板
        public GameObject bottom;

        protected UnitManager manager;

        protected UnitComponent()
        {
        }

        public virtual void Init(UnitManager manager)
        {
            this.manager = manager;
        }

        public virtual void MouseDown()
        {
            // Units without a bottom ignore presses.
            if (this.bottom == null)
            {
                return;
            }

            this.bottom.SetActive(true);
        }

        public virtual void MouseUp()
        {
            this.MouseUpFail();
        }

        public void MouseUpFail()
        {
            if (this.bottom == null)
            {
                return;
            }

            if (this.bottom.activeSelf)
            {
                this.bottom.SetActive(false);
            }
        }
    }
}
