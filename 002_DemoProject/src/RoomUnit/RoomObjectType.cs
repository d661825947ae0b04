/*
 * Names of room units as string constants; RadioUnit uses RADIO and SequentialManager uses
 * CALENDARY as EventManager event names.
 */
using UnityEngine;


namespace RoomUnit //住宿项目里的物件名
{
    public class RoomObjectType
    {
        //收集物图标
        public const string COLLECTION = "CollectionUnit";
        //日历
        public const string CALENDARY = "CalendaryUnit";
        //工作台
        public const string WORKBENCH = "WorkbenchUnit";
        //成就
        public const string ACHIEVEMENT = "AchievementUnit";
        //收音机
        public const string RADIO = "RadioUnit";
        //门
        public const string DOOR = "DoorUnit";
        //外卖
        public const string GIFT = "GiftUnit";
    }
}
