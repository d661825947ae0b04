/*
 * Shows the achievement list as a pop-up, marking each row as claimable or claimed from
 * AchievementHelper.AchievementInfos. When a row's button calls OnAccomp, it pays out the claim.
 * Rows are matched to infos by name through _achievementMap, which Display builds on first show. A
 * claim plays that row's "领取" animation and stores the row in _currentClickObj. The COMPLETE
 * listener set in Awake later hides the armature, moves the row first and clears _currentClickObj,
 * and until then new claims are ignored.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using RoomUnit;

namespace DemoProject
{
    /// <summary>
    /// 成就界面
    /// </summary>
    public class AccomplishmentPanel : BRARILIO.BaseUIForm
    {
        /// <summary>
        /// Index 0 is the claimable button sprite and index 1 the claimed one.
        /// </summary>
        public Sprite[] sprite;                                   //按钮图集（领取和已领取）

        public Image[] buttonImages;                              //按钮图集（领取和已领取）
        public GameObject[] gameObjects;
        public Text[] texts;                                      //按钮文字（领取和已领取）
        public Text[] buttonTexts;                                //按钮文字（领取和已领取）

        public Animator anim_Close;                               //退出按钮动画

        public DragonBones.UnityArmatureComponent[] unityArmatureComponents;

        public GameObject coin;
        public Transform parentTransform;
        public Transform[] childTransform;
        /// <summary>
        /// Pool of spawned coin effects that CreateCoin reuses before instantiating new ones.
        /// </summary>
        List<UIAwardCoin> coins = new List<UIAwardCoin>();

        private Dictionary<string, int> _achievementMap;           //成就映射
        private Transform _currentClickObj;
        private GameObject _gameManager;
        private string _presentation = "领取可获得50金币";          //可领取文字
        private Color _color = new Color(1, 1, 1, 1);

        private void Awake()
        {
            _gameManager = GameObject.Find("GameManager");
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;

            // Armature i belongs to row i, matching unityArmatureComponents[Value - 1] in
            // OnAccomp.
            for (int i = 0; i < unityArmatureComponents.Length; i++)
            {
                var armature = unityArmatureComponents[i];
                // The lambda captures the per-iteration local armature, so each listener hides its
                // own armature.
                armature.AddDBEventListener(DragonBones.EventObject.COMPLETE, (type, eventObject) =>
                {
                    armature.gameObject.SetActive(false);
                    // Moving the claimed row to sibling index 0 puts it first, as Display does for
                    // rows already claimed. Clearing the field then unlocks OnAccomp.
                    _currentClickObj.SetSiblingIndex(0);
                    _currentClickObj = null;
                });
            }
        }
        private void Start()
        {
            int index = parentTransform.childCount;
        }
        /// <summary>
        /// 初始化成就信息
        /// </summary>
        private void InitAchievementMap()
        {
            // The values are zero-based row indices into buttonImages, texts and childTransform.
            // Achievements with no key here (AchievementConst.STORY5) have no row.
            _achievementMap.Add("撸猫大师", 0);
            _achievementMap.Add("黄金手指", 1);
            _achievementMap.Add("你是职业邮差！", 2);
            _achievementMap.Add("令制作组感动！", 3);
            _achievementMap.Add("谢谢你！忠实玩家！", 4);
            _achievementMap.Add("婚姻不止恋爱的酸臭2", 5);
            _achievementMap.Add("刺往往长在自己拔不掉的位置2", 6);
            _achievementMap.Add("偷窃更需要好运气", 7);
            _achievementMap.Add("黑天鹅之死2", 8);
        }
        /// <summary>
        /// 初始化活动的完成信息
        /// </summary>
        private void OnButtonSprites(int value)
        {
            buttonImages[value].sprite = sprite[0];
            gameObjects[value].SetActive(true);
            texts[value].color = _color;
            // Row 1 shows a 100-coin text, matching OnAccomp, which sends "100" for Value 2. Every
            // other row shows the 50-coin text.
            if (value == 1)
            {
                texts[value].text = "领取可获得100金币";
            }
            else
            {
                texts[value].text = _presentation;
            }
        }
        /// <summary>
        /// 初始化已领取成就和已领取活动状态
        /// </summary>
        private void OnAchieve(int value, bool isInit = false)
        {
            buttonImages[value].sprite = sprite[1];
            gameObjects[value].SetActive(true);
            texts[value].text = "已获得";
            buttonTexts[value].text = "已领取";
            texts[value].color = _color;
            // isInit is true only when called from Display. After a claim from OnAccomp, the row
            // stays where it is until the armature's COMPLETE listener moves it.
            if (isInit)
            {
                childTransform[value].SetSiblingIndex(0);
            }

        }
        /// <summary>
        /// 领取奖励，发送相应指令到数据保持，计算每日奖励和成就奖励
        /// </summary>
        /// <param name="Value">成就编号</param>
        public void OnAccomp(int Value)
        {
            // Blocks a second claim while a claim animation is still playing.
            if (_currentClickObj != null) return;

            int achievementId = -1;
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            AchievementInfo achievementInfo = null;
            // Value is one-based, while map rows are zero-based. Value 2 matches the info in the
            // Achieve stage whose name maps to row 1, "黄金手指". Infos that are already claimed or
            // unmapped never match, so such clicks return without effect.
            foreach (var infoItem in AchievementHelper.AchievementInfos)
            {
                int row;
                if (infoItem.achievementStage == AchievementStage.Achieve && _achievementMap.TryGetValue(infoItem.name, out row) && row == Value - 1)
                {
                    achievementInfo = infoItem;
                    break;
                }
            }
            if (achievementInfo == null) return;

            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("每日分享金币");

            if (Value == 2)
            {
                SendMessage("AccomplishmentMoney", "ACCOMPLISHMENT_MONEY", "100");
            }
            else
            {
                SendMessage("AccomplishmentMoney", "ACCOMPLISHMENT_MONEY", "50");
            }

            // Uses the same zero-based row as the lookup, so the armature played belongs to the
            // clicked row.
            unityArmatureComponents[Value - 1].gameObject.SetActive(true);
            unityArmatureComponents[Value - 1].animation.Play("领取", 1);

            achievementId = Value;
            // The stage switches to Get before saving, so the saved AchievementData records the
            // claim and the next Display shows the row as claimed.
            achievementInfo.achievementStage = AchievementStage.Get;
            if (achievementId > 0)
            {
                GameData.SaveData(typeof(AchievementData));
                Singleton<EventManager>.Instance.DispatchEvent("AchievementUnit", new UnitEventClass<int>().SetValue(achievementId));
            }
            _currentClickObj = childTransform[Value - 1];
            OnAchieve(Value - 1);
        }
        /// <summary>
        /// 显示页面
        /// </summary>
        public override void Display()
        {
            base.Display();
            // DispatchEvent(false) here pairs with DispatchEvent(true) in Hiding.
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));
            // On iPhoneX the GameManager object is hidden while the panel shows, and Close
            // reactivates it.
            if (StartProject.iPhoneX)
            {
                _gameManager.SetActive(false);
            }
            anim_Close.Play("anim_Close", 0, 0);
            // The map is built only once, because Dictionary.Add throws on a duplicate key if
            // InitAchievementMap ran a second time.
            if (_achievementMap == null)
            {
                _achievementMap = new Dictionary<string, int>();
                InitAchievementMap();
            }
            if (AchievementHelper.AchievementInfos.Count > 0)
            {
                foreach (AchievementInfo achievementInfo in AchievementHelper.AchievementInfos)
                {
                    // Achievements with no row are not listed.
                    if (string.IsNullOrEmpty(achievementInfo.name) || !_achievementMap.ContainsKey(achievementInfo.name))
                    {
                        continue;
                    }
                    // Rows in any other stage are left as they are.
                    if (achievementInfo.achievementStage == AchievementStage.Achieve)
                    {
                        OnButtonSprites(_achievementMap[achievementInfo.name]);
                    }
                    else if (achievementInfo.achievementStage == AchievementStage.Get)
                    {
                        OnAchieve(_achievementMap[achievementInfo.name], true);
                    }
                }
            }
        }

        /// <summary>
        /// Takes a coin count in objs[0] and a parent Transform in objs[1]. It reuses inactive
        /// pooled coins first, then instantiates new ones, half a second apart. For example, a
        /// count of 3 with a pool of two coins, one of them inactive, reuses that one and
        /// instantiates two more, taking 1.5 seconds.
        /// </summary>
        IEnumerator CreateCoin(object[] objs)
        {
            int coinCount = (int)objs[0];
            Transform transform = (Transform)objs[1];
            for (int i = 0; i < coins.Count; i++)
            {
                if (coinCount > 0 && !coins[i].IsActive)
                {
                    coins[i].SetCoin(transform);
                    coinCount--;
                    yield return new WaitForSeconds(0.5f);
                }
            }
            while (coinCount > 0)
            {
                UIAwardCoin award = Instantiate(coin, transform).GetComponent<UIAwardCoin>();
                award.SetPos(transform);
                coins.Add(award);
                coinCount--;
                yield return new WaitForSeconds(0.5f);
            }
        }
        /// <summary>
        /// 隐藏页面
        /// </summary>
        public override void Hiding()
        {
            base.Hiding();
            DispatchEvent(true);
        }

        /// <summary>
        /// Mirrors Display: it plays the click sound, closes, sends "coquetrySound" false and
        /// restores GameManager on iPhoneX.
        /// </summary>
        public void Close()
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");
            CloseUIForm();
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));
            if (StartProject.iPhoneX)
            {
                _gameManager.SetActive(true);
            }
        }
    }
}
