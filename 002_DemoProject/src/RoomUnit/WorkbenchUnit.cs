/*
 * On init the unit sets its boolean event value to true; on mouse release it plays a click sound
 * and dispatches a "WorkbenchUnit" event, while OpenReadPanel shows the letter panel.
 */
using UnityEngine;

/// <summary>
/// 工作台
/// </summary>

namespace RoomUnit
{
    public class WorkbenchUnit : UnitComponent
    {
        public UnitEventClass<bool> unitEvent = new UnitEventClass<bool>();

        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            unitEvent.SetValue(true);
        }
        public override void MouseUp()
        {
            base.MouseUp();
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("柜子桌子点击声");
            // The event carries null data, so listeners learn only that the workbench was clicked.
            Singleton<EventManager>.Instance.DispatchEvent("WorkbenchUnit", null);
        }
        public void OpenReadPanel()
        {
            Singleton<UnitUIManager>.Instance.ShowUIForms("LookAtTheLetterPanel");
        }
    }
}
