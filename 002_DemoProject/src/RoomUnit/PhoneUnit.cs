/*
 * A click on the phone first runs the base release handling, then opens MessageBoardPanel.
 */
using UnityEngine;

namespace RoomUnit
{
	public class PhoneUnit : UnitComponent
	{
        public override void MouseUp()
        {
            base.MouseUp();
            Singleton<UnitUIManager>.Instance.ShowUIForms("MessageBoardPanel");
        }
    }
}
