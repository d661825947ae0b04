using UnityEngine;

namespace RoomUnit
{
    //单位事件名称
    public sealed class UnitEventName
    {
        //加载场景
        public const string LOAD_SCENE = "loadScene";

        //开始
        public const string BEGIN = "begin";

        //玩家出现教学,开始第一阶段
        public const string TUTORIAL = "tutorial";

        //显示人物
        public const string SHOW_ROLE = "showRole";

        //猫出现教学,开始第二阶段
        public const string CAT_TUTORIAL = "catTutorial";

        //打开面板
        public const string OPEN_PANEL = "openPanel";

        //季节
        public const string SEASON = "season";

        //人物季节
        public const string ROLE_SEASON = "roleSeason";

        //撒娇声音
        public const string COQUETRY_SOUND = "coquetrySound";

        //撒娇禁用声音
        public const string COQUETRY_NO_SOUND = "coquetryNoSound";

        //首次点击猫咪
        public const string FIRST_TOUCH_CAT = "firstTouch";

        //阅读时候执行增加体力
        public const string ROLE_READ = "roleRead";

        //金币
        public const string COIN = "coin";

        //体力
        public const string ADD_PHYSICALPOWER = "addPhysicalPower";

        //显示招财猫
        public const string SHOW_CAT_FORTUNE = "showCatFortune";

        //收音机解锁频道
        public const string ADD_REDIO_SOURCE = "addRedioSource";

        //播放成就
        public const string PLAY_ACHIEVEMENT = "playAchievement";

        //关闭成就
        public const string CLOSE_ACHIEVEMENT = "closeAchievement";

        //UI点击关闭
        public const string UITOUCHOFF = "UITouchOff";

        //角色切换动作
        public const string ROLE_SWITCH_ACTION = "switchAction";

        //故事关联
        public const string STORY_CORRELATION = "correlation";

        //游戏开始人物移动出边界
        public const string GAME_START_ROLE_TOOUT = "roleToOut";

        //网络断开
        public const string NETWORK_BREACK = "networkBreck";

        //购买电视机
        public const string BUY_TV = "buyTV";

        //购买电风扇
        public const string BUY_FC = "buyFC";

        //开电视
        public const string OPEN_TV = "openTV";

        //小游戏
        public const string MINI_GAME = "miniGame";

        //使用猫抓
        public const string USE_CATTOUCH = "useCatTouch";
    }
}
