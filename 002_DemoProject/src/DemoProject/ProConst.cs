namespace DemoProject
{
    /// <summary>
    /// These string values are matched exactly by the code that uses them, so changing a value
    /// breaks that link. MENU_PANEL's value includes a space. Some are form names passed to
    /// OpenUIForm, such as GAME_STORE, HINT_WINDOW and BEGINNER_GUIDANCE_PLOT. Others are message
    /// keys for SendMessage and ReceiveMessage, each with its own payload. MENU_ANIM carries
    /// {"menuAnim", "0"}. PHYSICAL_POWER carries {"tili", amount}, where the amount is 10, 20, 30
    /// or 40 for food 0 to 3, or "0". HINT carries the text to show. GAME_STORE_FOOD carries an
    /// empty string. PROPERTIESWINDOWPHYSICALPOWER is sent with an empty string.
    /// PROPERTIESWINDOWPHYSICALPOWER2 is received as "current_max", for example "35_50".
    /// PROPERTIESWINDOWPHYSICALPOWER3 takes no payload and makes PropertiesWindow spend the last
    /// chosen item. Both sender and receiver rely on these shapes, so a payload change must be made
    /// on both sides.
    /// </summary>
    public class ProConst
    {
        /// <summary>
        /// 加载界面
        /// </summary>
        public const string LOAD_INTERFACE = "LoadInterface";



        #region 动画效果

        /// <summary>
        /// 动画效果
        /// </summary>
        public const string OPEN_ANIMA = "OpenAnimationPanel";

        #endregion



        #region 新手指引

        /// <summary>
        /// 新手指引UI
        /// </summary>
        public const string BEGINNER_GUIDANCE_PANEL_1 = "BeginnerGuidancePanel_1";

        /// <summary>
        /// 新手指引UI
        /// </summary>
        public const string BEGINNER_GUIDANCE_PANEL_2 = "BeginnerGuidancePanel_2";

        /// <summary>
        /// 新手指引UI
        /// </summary>
        public const string BEGINNER_GUIDANCE_PANEL_4 = "BeginnerGuidancePanel_4";

        /// <summary>
        /// 新手指引--新闻
        /// </summary>
        public const string BEGINNER_GUIDANCE_BREAKING_NEWS = "BeginnerGuidance_BreakingNews";

        /// <summary>
        /// 新手指引--猫
        /// </summary>
        public const string BEGINNER_GUIDANCE_CAT = "BeginnerGuidance_Cat";

        /// <summary>
        /// 新手指引--剧情
        /// </summary>
        public const string BEGINNER_GUIDANCE_PLOT = "BeginnerGuidance_Plot";

        #endregion



        /// <summary>
        /// 主菜单
        /// </summary>
        public const string MAIN_MENU = "MainMenuPanel";

        /// <summary>
        /// 固定窗体
        /// </summary>
        public const string FIXED_FORM = "FixedForm";

        /// <summary>
        /// 提示弹出窗体
        /// </summary>
        public const string HINT_WINDOW = "HintWindow";

        /// <summary>
        /// 属性弹出窗体
        /// </summary>
        public const string PROPERTIES_WINDOW = "PropertiesWindow";

        /// <summary>
        /// 菜单面板
        /// </summary>
        public const string MENU_PANEL = "Menu Panel";

        /// <summary>
        /// 商店
        /// </summary>
        public const string GAME_STORE = "GameStore";

        /// <summary>
        /// 剧本面板
        /// </summary>
        public const string SCENARIO_PANEL = "ScenarioPanel";

        /// <summary>
        /// 突发新闻
        /// </summary>
        public const string BREAKING_NEWS = "BreakingNews";

        /// <summary>
        /// 成就
        /// </summary>
        public const string ACCOMP_LISHMENT_PANEL = "AccomplishmentPanel";

        /// <summary>
        /// 其他展示
        /// </summary>
        public const string OTHER_SHOWCASE_PANEL = "OtherShowcasePanel";

        /// <summary>
        /// 信息面板
        /// </summary>
        public const string MESSAGE_BOARD_PANEL = "MessageBoardPanel";

        /// <summary>
        /// 团队窗体
        /// </summary>
        public const string TEAM_WINDOW = "TeamWindow";

        /// <summary>
        /// 剧情窗体
        /// </summary>
        public const string STORY_WINDOW = "StoryWindow";

        /// <summary>
        /// 封面面板
        /// </summary>
        public const string COVER_PANEL = "CoverPanel";


        /// <summary>
        /// 关卡界面面板
        /// </summary>
        public const string STAGEUIPANEL = "StageUIPanel";

        /// <summary>
        /// 关卡入口面板
        /// </summary>
        public const string STAGEENTRANCEPANEL = "StageEntrancePanel";


        /// <summary>
        /// 结算面板
        /// </summary>
        public const string PROSCENIUM = "Proscenium";

        /// <summary>
        /// Screen name. Like the others, the string itself is the key.
        /// </summary>
        public const string COMINGSOONPANEL = "ComingSoonPanel";

        /// <summary>
        /// 设置面板
        /// </summary>
        public const string SETPANEL = "SetPanel";

        /// <summary>
        /// 书信 -- 剧情部分
        /// </summary>
        public const string EPISTOLIZEPANEL = "EpistolizePanel";

        /// <summary>
        /// 电视面板
        /// </summary>
        public const string TVPANEL = "TVPanel";

        /// <summary>
        /// 小游戏菜单
        /// </summary>
        public const string TETRISMENUPANEL = "TetrisMenuPanel";

        /// <summary>
        /// 小游戏方块版
        /// </summary>
        public const string TETRISPANEL = "TetrisPanel";

        /// <summary>
        /// 玩猫游戏
        /// </summary>
        public const string FEEDCATPANEL = "FeedCatPanel";

        /// <summary>
        /// 猫咪弹幕旁白
        /// </summary>
        public const string CATTEASERPANEL = "CatTeaserPanel";

        /// <summary>
        /// 猫咪弹幕UI
        /// </summary>
        public const string CAYBUBBLEPANEL = "CatBubblePanel";



        /// <summary>
        /// 体力道具
        /// </summary>
        public const string PHYSICAL_POWER = "PhysicalPower";

        /// <summary>
        /// 菜单动画
        /// </summary>
        public const string MENU_ANIM = "MenuAnim";

        /// <summary>
        /// 打开广告
        /// </summary>
        public const string OPEN_ADVERTISING = "Open_Advertising";

        /// <summary>
        /// 翻转猫对话UI
        /// </summary>
        public const string FLIP_CONDITIONS_1 = "FlipConditions_1";

        /// <summary>
        /// 翻转猫对话UI
        /// </summary>
        public const string FLIP_CONDITIONS_2 = "FlipConditions_2";

        /// <summary>
        /// 翻转猫对话UI
        /// </summary>
        public const string FLIP_CONDITIONS_3 = "FlipConditions_3";

        /// <summary>
        /// 翻转猫对话UI
        /// </summary>
        public const string FLIP_CONDITIONS_4 = "FlipConditions_4";

        /// <summary>
        /// 翻转猫对话UI
        /// </summary>
        public const string FLIP_CONDITIONS_6 = "FlipConditions_6";

        /// <summary>
        /// 注视电脑提示窗
        /// </summary>
        public const string LOOKATTHELETTER_1 = "LookAtTheLetter_1";

        /// <summary>
        /// 注视电脑提示窗
        /// </summary>
        public const string LOOKATTHELETTER_2 = "LookAtTheLetter_2";

        /// <summary>
        /// 注视电脑提示窗
        /// </summary>
        public const string LOOKATTHELETTER_5 = "LookAtTheLetter_5";

        /// <summary>
        /// 翻转信纸
        /// </summary>
        public const string FLIP_CONDITIONS_5 = "FlipConditions_5";

        /// <summary>
        /// 内容：显示金币的数值
        /// </summary>
        public const string UPDATE_MONEY = "UpdateMoney";



        #region 商店

        /// <summary>
        /// 商店给商店金币标签传递的参数
        /// </summary>
        public const string GAME_STORE_MONEY = "GameStoreMoney";

        /// <summary>
        /// 传递到属性框的参数
        /// </summary>
        public const string GAME_STORE_MONEY_1 = "GameStoreMoney_1";

        /// <summary>
        /// 传递到体力提示框的参数
        /// </summary>
        public const string GAME_STORE_MONEY_2 = "GameStoreMoney_2";

        /// <summary>
        /// 打开商店--打开食物
        /// </summary>
        public const string GAME_STORE_FOOD = "GameStoreFood";

        #endregion



        /// <summary>
        /// 提示弹出框
        /// </summary>
        public const string HINT = "hint";

        /// <summary>
        /// 双重感应（猫咪）
        /// </summary>
        public const string DOUBLE_REPLY_BOOL = "doubleReply";

        /// <summary>
        /// 成就 -- 领取钱UI
        /// </summary>
        public const string ACCOMPLISHMENT_MONEY = "AccomplishmentMoney";

        /// <summary>
        /// 剧本 -- 领取钱
        /// </summary>
        public const string PLOT_MONEY = "PlotMoney";

        /// <summary>
        /// 剧本图片UI
        /// </summary>
        public const string LOOK_PLOT = "LookPlot";

        /// <summary>
        /// 剧本图片UI2
        /// </summary>
        public const string LOOK_PLOT_2 = "LookPlot_2";

        /// <summary>
        /// 剧情面板
        /// </summary>
        public const string STORY = "story";

        /// <summary>
        /// 剧情面板 背景
        /// </summary>
        public const string STORY_BG = "StoryBg";

        /// <summary>
        /// 面板背后的角色
        /// </summary>
        public const string STORY_ROLE_CB = "StoryRoleCb";

        /// <summary>
        /// 背景的角色
        /// </summary>
        public const string STORY_ROLE_BACK = "StoryRoleBack";

        /// <summary>
        /// 面板角色
        /// </summary>
        public const string STORY_ROLE = "StoryRole";

        /// <summary>
        /// 选项
        /// </summary>
        public const string STORY_CHOOSE = "StoryChoose";

        /// <summary>
        /// 剧情面板 文本显示
        /// </summary>
        public const string STORY_READ = "StoryRead";

        /// <summary>
        /// 剧情关闭按钮
        /// </summary>
        public const string STORY_READ_CLOSE = "StoryReadClose";

        /// <summary>
        /// 事件信息传递
        /// </summary>
        public const string STORY_EVENT_BACK = "StoryEventBack";

        /// <summary>
        /// 隐藏对话框
        /// </summary>
        public const string STORY_HIDEDIALOG = "HideDialog";

        /// <summary>
        /// 窗帘
        /// </summary>
        public const string STORY_DETECTIVE_EVENT = "StoryDetectiveEvent";

        /// <summary>
        /// 杀手
        /// </summary>
        public const string STORY_MURDERER = "StoryMurderer";

        /// <summary>
        /// 显示案情资料
        /// </summary>
        public const string LOOKATTHELETTERPANEL = "LookAtTheLetterPanel";

        /// <summary>
        /// 显示选择的结果
        /// </summary>
        public const string CHOOSE_RESULT = "ChooseResult";

        /// <summary>
        /// 隐藏剧情
        /// </summary>
        public const string STORY_HIDE = "StoryHide";

        /// <summary>
        /// 显示剧情
        /// </summary>
        public const string STORY_SHOW = "StoryShow";

        /// <summary>
        /// 影片选择
        /// </summary>
        public const string MOVIE_CHOOSE = "MovieChoose";

        /// <summary>
        /// 每日分享
        /// </summary>
        public const string DAILY_SHARE = "Dailyshare";



        /// <summary>
        /// 体力弹出框提示
        /// </summary>
        public const string PROPERTIESWINDOWPHYSICALPOWER = "PropertiesWindowPhysicalPower";

        /// <summary>
        /// 体力弹出框提示
        /// </summary>
        public const string PROPERTIESWINDOWPHYSICALPOWER2 = "PropertiesWindowPhysicalPower2";

        /// <summary>
        /// 体力弹出框提示
        /// </summary>
        public const string PROPERTIESWINDOWPHYSICALPOWER3 = "PropertiesWindowPhysicalPower3";



        /// <summary>
        /// 加载进度
        /// </summary>
        public const string LOADING_SCHEDULE = "LoadingSchedule";

        /// <summary>
        /// 抽象过场
        /// </summary>
        public const string EPISTOLIZECUTAIN = "EpistolizeCutain";

        /// <summary>
        /// 抽象过场（活动）
        /// </summary>
        public const string EPISTOLIZECUTAIN_2 = "EpistolizeCutain2";

        /// <summary>
        /// 抽象过场（活动）
        /// </summary>
        public const string EPISTOLIZECUTAIN_3 = "EpistolizeCutain3";

        /// <summary>
        /// 抽象过场（活动）
        /// </summary>
        public const string EPISTOLIZECUTAIN_4 = "EpistolizeCutain4";



        /// <summary>
        /// 广告
        /// </summary>
        public const string ADVERTISINGAWARDS = "AdvertisingAwards";

        /// <summary>
        /// 广告
        /// </summary>
        public const string ADVERTISINGAWARDS_1 = "AdvertisingAwards_1";

        /// <summary>
        /// 广告
        /// </summary>
        public const string ADVERTISINGAWARDS_2 = "AdvertisingAwards_2";
    }
}
