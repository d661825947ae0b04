/*
 * Plays the coquetry cat's DragonBones animation and handles taps on it. PlayAnimation stores a
 * callback and plays "qiufuck" for maxLoop loops. Each "qiufuck2" frame event counts one loop, and
 * when the count reaches maxLoop the callback receives whether the cat was tapped;
 * ResetCatCoquetry and CatCoquetryEnd then clear the state. MouseUp counts taps: the first
 * restarts the loop with three plays and shows the head, and later quick taps speed the head up.
 * Tap milestones change the head animation, show the soul effect and grant two achievements, and
 * counts above one show combo digits drawn from a reusable list of Combo objects. Init must run
 * first, because it builds the armature and finds the scene objects the other methods use.
 */
using DragonBones;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RoomUnit
{
    public sealed class CatCoquetry : UnitAction
    {
        public CatHead catHead;
        public GameObject soul;
        private UnityArmatureComponent soulArmature;
        public bool IsPlay { get; private set; }

        /// <summary>
        /// Taps in the current showing. ResetCatCoquetry clears it, and it drives the milestones
        /// and the combo digits.
        /// </summary>
        private int clickCount = 0;
        private float lastClickTime;      //上一次点击时间
        public Sprite[] numbers;
        public Transform comboNode;
        public GameObject comboNumber;
        public Animator comboFont;
        private int lastNumber;
        private int remainder;
        private int tens;
        /// <summary>
        /// True once the cat has been tapped in this showing. This value is what the callback
        /// reports.
        /// </summary>
        private bool isFirstClick;
        private CatHandler catHandler;
        private int loopCount = 0;
        /// <summary>
        /// Number of "qiufuck" plays before the showing ends. The first tap raises it to 3.
        /// </summary>
        private int maxLoop = 2;
        /// <summary>
        /// Reused for every "UITouchOff" dispatch, not allocated each time.
        /// </summary>
        private UnitEventClass<bool> unitEvent = new UnitEventClass<bool>();
        /// <summary>
        /// Pool of combo digit objects, which grows only when every one is playing.
        /// </summary>
        private List<Combo> combos = new List<Combo>();

        private bool _isCatMaster;
        private bool _isGoldFinger;
        private AnimationState _animationState;

        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            armature = BuildDragonBone("CatCoquetry", gameObject);
            armature.sortingOrder = 12;
            armature.armature.flipX = true;
            armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);
            var parent = transform.parent;
            // These objects are looked up by name as siblings, or anywhere in the scene for the
            // soul effect. Init therefore has to run after they are instantiated.
            catHead = parent.Find("CatHead(Clone)").GetComponent<CatHead>();
            comboNode = parent.Find("ComboNode(Clone)");
            comboFont = parent.Find("combo(Clone)").GetComponent<Animator>();
            soul = GameObject.Find("feelWell(Clone)");
            soulArmature = soul.GetComponent<UnityArmatureComponent>();
            soulArmature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBSouleAnimationEvent);
            soul.SetActive(false);
            HideUnit();
            // Achievements with empty names get a fixed name and are saved. The two flags record
            // achievements already held, so MouseUp does not grant them again.
            foreach (AchievementInfo item in AchievementHelper.AchievementInfos) {
                if (string.IsNullOrEmpty(item.name))
                {
                    item.name = "偷窃更需要好运气";
                    GameData.SaveData(typeof(AchievementData));
                }
                if (item.name.Equals("撸猫大师")) {
                    _isCatMaster = true;
                }
                else if (item.name.Equals("黄金手指")) {
                    _isGoldFinger = true;
                }
            }
        }

        public void ResetAniamtion()
        {
            armature.animation.Reset();
        }

        public void PlayDBAnimation(string name, int playTime = 1)
        {
            _animationState = armature.animation.Play(name, playTime);
            IsPlay = true;
        }

        public void PlayAnimation(string name, CatHandler handler)
        {
            PlayDBAnimation(name, maxLoop);
            catHandler = handler;
        }

        /// <summary>
        /// Ends a showing early, for example when the cat is sent to work. The callback still
        /// receives whether the cat was tapped.
        /// </summary>
        public void OpenUIStopAnimation()
        {
            armature.animation.Reset();
            catHandler?.Invoke(isFirstClick);
            
            loopCount = 0;
            IsPlay = false;
        }

        private void OnDBSouleAnimationEvent(string type, EventObject eventObject)
        {
            if (eventObject.name == "well")
            {
                soul.SetActive(false);
            }
        }
        
        protected override void OnDBAnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name)
            {
                //求资声音
                case "qiufuck1":
                    if (CatHelper.IsPalySound)
                    {
                        UnitySingleton<AudioManager>.Instance.PlayEffectAudio("求撸（猫声）");
                    }
                    break;
                case "qiufuck2":
                    loopCount++;
                    // The check is for equality, so the callback runs once per showing, when the
                    // last loop's event fires.
                    if (loopCount == maxLoop)
                    {
                        catHandler?.Invoke(isFirstClick);

                        ResetCatCoquetry();
                        CatCoquetryEnd();
                    }
                    break;
            }
        }

        private void TouchEnable()
        {
            manager.GameManager.CatTouchEnable(false);
        }

        public void ResetCatCoquetry()
        {
            armature.animation.Reset();
            catHead.HideUnit();
            loopCount = 0;
            clickCount = 0;
            isFirstClick = false;
        }
        
        public void CatCoquetryEnd()
        {
            // The cleanup runs inside the callback given to AchievementUnit.UseQueue. IsPlay stays
            // true until that callback runs.
            manager.GetUnitComponents<AchievementUnit>().UseQueue((touch) =>
            {
                comboNode.gameObject.SetActive(false);
                comboFont.gameObject.SetActive(false);
                foreach (var item in combos)
                {
                    item.ReStart(null);
                }
                // Touch is disabled 0.8 seconds later, through TouchEnable passing false.
                Invoke(nameof(TouchEnable), 0.8f);
                manager.GameManager.ActionManager.roleUnit.CheckIsTouchCat();
                IsPlay = false;
            });
        }

        public override void MouseDown()
        {

        }

        public override void MouseUp()
        {
            // The first tap resumes "qiufuck" from its current time with three loops and the loop
            // count at zero, so the animation does not jump. It also enables cat touch and tells
            // the UI to turn touch off.
            if (!isFirstClick)
            {
                maxLoop = 3;
                loopCount = 0;
                _animationState = armature.animation.GetState("qiufuck");
                var time = 0f;
                if (_animationState != null)
                {
                    time = armature.animation.GetState("qiufuck").currentTime;
                }
                armature.animation.GotoAndPlayByTime("qiufuck", time, maxLoop);
                catHead.PlayAnimation("正常");
                catHead.ShowUnit();
                lastClickTime = Time.time;
                manager.GameManager.CatTouchEnable(true);
                isFirstClick = true;
                manager.GameManager.ActionManager.roleUnit.TouchCat();
                Singleton<EventManager>.Instance.DispatchEvent("UITouchOff", unitEvent.SetValue(true));
            }
            else
            {
                // Taps less than one second apart pass their gap to the head; for example, a gap
                // of 0.4 seconds passes 0.4.
                if (Time.time - lastClickTime < 1f)
                {
                    catHead.AccelerateAnimation(Time.time - lastClickTime);
                }
                lastClickTime = Time.time;
            }
           Singleton<EventManager>.Instance.DispatchEvent("addPhysicalPower", null);
           manager.GameManager.ActionManager.roleUnit.TouchCatLoop();
            //累计点击次数
            clickCount++;

            switch (clickCount)
            {
                case 15:
                    catHead.PlayAnimation("猥琐");
                    break;
                case 40:
                    catHead.PlayAnimation("惊恐");
                    break;
                case 45:
                    soul.SetActive(true);
                    soulArmature.animation.Play("xiuxian", 1);
                    break;
                case 50:
                    // The flag keeps the achievement to one grant. It is also set in Init when the
                    // achievement already exists.
                    if (!_isCatMaster) {
                        AchievementHelper.Add("撸猫大师", AchievementStage.Achieve);
                        manager.GetUnitComponents<AchievementUnit>().AddQueue("撸猫大师");
                        GameData.SaveData(typeof(AchievementData));
                        _isCatMaster = true;
                    }
                    break;
                case 60:
                    if (!_isGoldFinger) {
                        manager.GetUnitComponents<AchievementUnit>().AddQueue("黄金手指");
                        AchievementHelper.Add("黄金手指", AchievementStage.Achieve);
                        GameData.SaveData(typeof(AchievementData));
                        _isGoldFinger = true;
                    }
                    break;
            }

            if (clickCount > 1)
            {
                if (!comboNode.gameObject.activeSelf)
                {
                    comboNode.gameObject.SetActive(true);
                }

                if (!comboFont.gameObject.activeSelf)
                {
                    comboFont.gameObject.SetActive(true);
                }

                ComboShowNode();
            }
        }

        /// <summary>
        /// Picks digit sprites for clickCount. Below 10 one digit is shown, for example 7 shows
        /// numbers[7]. From 10 to 99 the ones and tens digits are split: 37 gives remainder 7 and
        /// tens 3, and 40 gives numbers[0] and numbers[4]. Above 99 only the font animation
        /// replays. The numbers array must hold sprites for indexes 0 to 9.
        /// </summary>
        private void ComboShowNode()
        {
            //初始化必须要添加
            var combo = GetCombo();
            if (clickCount > 99)
            {
                comboFont.Play("ComboFont", 0, 0);
                return;
            }
            else if (clickCount < 10)
            {
                if (clickCount > 1)
                {
                    combo.ReStart(numbers[clickCount]);
                }
            }
            else
            {
                remainder = clickCount % 10;
                if (remainder == 0)
                {
                    combo.ReStart(numbers[0], numbers[clickCount / 10]);
                }
                else if (remainder > 0)
                {
                    tens = (clickCount - remainder) / 10;
                    combo.ReStart(numbers[remainder], numbers[tens]);
                }
            }

            comboFont.Play("ComboFont", 0, 0);
        }


        /// <summary>
        /// Returns the first combo that is not playing. When every combo is playing, it
        /// instantiates a new one under comboNode, initialises it and adds it to the pool.
        /// </summary>
        private Combo GetCombo()
        {
            if(combos.Count > 0)
            {
                foreach (var item in combos)
                {
                    if (!item.isPlay)
                    {
                        return item;
                    }
                }
            }

            var combo = CreateCombo();
            combo.Init();
            combos.Add(combo);
            return combo;
        }

        private Combo CreateCombo()
        {
            var go = GameObject.Instantiate(comboNumber, comboNode);
            return go.GetComponent<Combo>();
        }
    }
}
