/// <summary>
/// Holds sound names as string constants, so callers such as RemoteControlWindow and TVPanel can
/// pass AudioType.TVBUTTON or AudioType.TVCLOSE to AudioManager.PlayEffectAudio instead of literal
/// text. Each value is the exact string handed to the audio system, so editing a value changes
/// which sound is requested, while renaming a constant only touches C# callers. The Chinese
/// comments group the names by scene: home page, crime scene, letter writing, TV, cat games and cat
/// feeding.
/// </summary>
public class AudioType
{
    //主页音效
    public const string AWAKEBGM = "主页BGM";
    public const string BGM = "BGM";
    public const string STREET = "街道";
    public const string WORKBENCH = "柜子桌子点击声";
    public const string ROOMUI = "主页所有UI点击声";
    public const string REDIO1 = "收音机新闻2";
    public const string NEWS2 = "新闻2";
    public const string NEWS3 = "相声";
    public const string REDIO2 = "周杰伦收音机1";
    public const string REDIO3 = "Michael Jackson 收音机1";
    public const string REDIO4 = "收音机素材1";
    public const string REDIO5 = "收音机素材2";
    public const string REDIO6 = "收音机素材3";
    public const string REDIO7 = "收音机素材4";
    public const string REDIO8 = "收音机素材5";
    public const string REDIO9 = "收音机素材6";
    public const string DOOR = "关门";
    public const string CATCOQUETRY = "求撸（猫声）";
    public const string REDIOCLICK = "收音机按下音效";
    public const string REDIOCHANGE = "收音机切换音乐";
    public const string READENVELOPE = "信纸翻页";
    public const string PLOTBGM = "ACT1对话1BGM";
    public const string KICKDOOR = "ACT1女主踢门";
    public const string OPENWINDOW = "开窗";
    public const string PLOTENVELOPE = "送信特效";
    public const string COIN = "金币获得";
    public const string SHARECOIN = "每日分享金币";
    public const string OPENDOOR = "开门";
    public const string FOOD1 = "喝可乐";
    public const string FOOD2 = "吃面";
    public const string FOOD3 = "沙县";
    public const string FOOD4 = "压缩饼干";
    public const string PLOT2BGM = "对话2浪漫BGM";
    public const string PLOT3BGM = "对话3生日歌";
    public const string CARTRUMPET = "汽车喇叭";
    public const string BRAKE = "刹车";
    public const string CICADA = "知了叫";
    public const string PLOTRAIN = "下雨天";
    public const string PLOTDOG = "狗叫";
    public const string PLOT4BGM = "严肃";
    public const string KNOCKDOOR = "敲门";
    public const string PLOT6BGM = "鸡汤";
    //案发现场
    public const string StageBackgroundMusic = "案发现场BGM";
    public const string StageUIMusic = "其他UI点击声";
    public const string StageObjeMusic = "纸片人点击声";
    //写信
    public const string WriteLetterBgm = "写信BGM";
    public const string WriteLetter1 = "蘸墨水";
    public const string WriteLetter2 = "写字声";
    public const string GaiZhang="盖章";
    //电视
    public const string TVCLOSE = "电视关机";
    public const string TVBUTTON = "电视按键";
    public const string TVNews1 = "News1";
    public const string TVNews1_2 = "News1_2";
    public const string Tetris_0="俄罗斯方块-bgm";
    public const string Tetris_1="俄罗斯方块-GAMEOVER";
    public const string Tetris_2="俄罗斯方块-变形";
    public const string Tetris_3="俄罗斯方块-单排";
    public const string Tetris_4="俄罗斯方块-多排";
    public const string Tetris_5="俄罗斯方块-接触";
    public const string Tetris_6="俄罗斯方块-移动";
    public const string Tetris_7="俄罗斯方块暂停";
    //猫
    public const string CatAudio = "小游戏BGM";
    public const string CatTeaser_1="逗猫棒识破成功";
    public const string CatTeaser_2="逗猫棒识破失败";
    public const string CatTeaser_3="抽猫棒";
    public const string CatTeaser_4="拍打音效";
    public const string FeedCat_1="发射猫粮";//开局发射猫粮
    //喂猫
    public const string FeedCat_2="猫脚步声";//猫走路的声音
}
