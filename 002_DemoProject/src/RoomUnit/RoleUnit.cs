/*
 * Animates the player character through a DragonBones armature whose clip names join a season
 * prefix and an action name, such as "xia_gay". PlayAnimation and the GotoAndPlayByTime overloads
 * keep actionName and currentState in step, and SeasonEnable swaps the prefix while resuming the
 * current clip at its current time. A second armature on the right-hand object mirrors the "lu"
 * touch action. Frame events count loops, reorder the mailbox and switch actions, and UnitUpdate
 * fires a one-time room timer and, in winter, the breath particles.
 */
namespace RoomUnit
{
    using UnityEngine;
    using DragonBones;
    using System.Collections.Generic;

    public class RoleUnit : UnitAction, IUnitAction {
        public GameObject appendSprite = null;

        public GameObject rightHand = null;
        private UnityArmatureComponent handArmature = null;
        public UnityDragonBonesData handDragonBoneData = null;

        public SpriteRenderer mailbox = null;
        /// <summary>
        /// The mailbox order alternates between this value and two less, which puts it on either
        /// side of the role armature's order 7 as poses change.
        /// </summary>
        private int mailboxLayer = 8;

        public RoleState State { get; private set; }

        private string seasonName;
        private string actionName;

        /// <summary>
        /// Seconds the role must spend in the Room state before RoleOpenCatCoquetry is requested.
        /// isOpenCatCoquetry is never cleared here, so that request happens at most once.
        /// </summary>
        private float timerMax = 1;
        private DragonBones.AnimationState currentState;

        private int headMaxCount = 3;
        private int stampMaxCount = 10;
        public ParticleSystem haqi = null;

        private int currentSeason = -1;
        private bool isWinter = false;
        private float haqiTime = 0;


        private bool isOpenCatCoquetry = false;
        private float roomTimer = 0;
        private int headCount = 0;
        private int stampCount = 0;
        private bool isTouchCatLoop = false;

        private static Dictionary<string, int> gu = null;

        public override void Init(UnitManager manager) {
            base.Init(manager);

            armature = BuildDragonBone("Player", gameObject, false);
            armature.sortingOrder = 7;
            transform.localScale = new Vector3(-1, 1, 1);
            armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);
               
            appendSprite = GameObject.Find("椅垫补充");
            rightHand = transform.parent.Find("Hand(Clone)").gameObject;
            mailbox = transform.parent.Find("邮筒修正(Clone)").GetComponent<SpriteRenderer>();
            haqi = transform.parent.Find("haqi(Clone)").GetComponent<ParticleSystem>();

            handArmature = rightHand.GetComponent<UnityArmatureComponent>();
            handArmature.sortingOrder = 13;
            rightHand.transform.localScale = new Vector3(-1, 1, 1);
            handArmature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBHandAnimationEvent);
            rightHand.SetActive(false);

            // Defaults to the summer prefix, so the role starts on "xia_gay" until SeasonEnable is
            // called.
            seasonName = "xia_";
            actionName = "gay";
            PlayAnimation("gay", -1);

            GameAdaptive.ToScreenLocal(haqi.transform);
            gameObject.SetActive(false);
        }
        
        public void UnitUpdate()
        {
            if (!isOpenCatCoquetry && State == RoleState.Room)
            {
                roomTimer += Time.deltaTime;

                if (roomTimer > timerMax)
                {
                    isOpenCatCoquetry = true;
                    roomTimer = 0;
                    manager.GameManager.ActionManager.RoleOpenCatCoquetry();
                }
            }

            if (isWinter)
            {
                haqiTime += Time.deltaTime;

                // Breath plays every 2.7 seconds, but only during the current season's skr and gay
                // clips. Any other clip deactivates a playing effect and restarts the count.
                if (currentState.name == seasonName + "skr" || currentState.name == seasonName + "gay")
                {
                    if (haqiTime > 2.7f)
                    {
                        if (!haqi.gameObject.activeSelf)
                        {
                            haqi.gameObject.SetActive(true);
                        }

                        haqi.Play();
                        haqiTime = 0;
                    }
                }
                else
                {
                    if (haqi.isPlaying)
                    {
                        if (haqi.gameObject.activeSelf)
                        {
                            haqi.gameObject.SetActive(false);
                        }

                        haqiTime = 0;
                    }
                }
            }
        }

        public void SeasonEnable(int seasonNumber) {
            if (currentSeason == seasonNumber)
            {
                return;
            }

            currentSeason = seasonNumber;

            // The switch fills a local that is copied to the field only at the end, so the winter
            // flag changes after the clips restart. A number outside 0 to 3 keeps the old prefix
            // and turns winter off.
            bool isWinter = false;
            switch (seasonNumber) {
                case 0: seasonName = "chun_"; break;
                case 1: seasonName = "xia_"; break;
                case 2: seasonName = "qiu_"; break;
                case 3:
                    seasonName = "dong_";
                    isWinter = true;
                    haqiTime = 0;
                    break;
            }

            if (currentState != null) {
                // Recovers the action from the playing clip: "xia_skr" gives "skr", so the new
                // season's "dong_skr" resumes at the same time.
                actionName = currentState.name.Split('_')[1];
                GotoAndPlayByTime();
            }
            else {
                PlayAnimation("gay", 1);
            }

            if (rightHand.activeSelf) {
                // currentState already holds the new clip here, so the hand jumps to the same time
                // and play count as the body.
                handArmature.animation.GotoAndPlayByTime(seasonName + actionName, currentState.currentTime, currentState.playTimes);
            }

            this.isWinter = isWinter;
        }
        
        public void TouchCat() {
            rightHand.SetActive(true);
            // Body and hand start the same clip together, so TouchCatLoop can keep their times
            // aligned.
            handArmature.animation.Play(seasonName + "lu", 1);
            PlayAnimation("lu", 1);
            actionName = "lu";
            mailbox.sortingOrder = 6;
        }

        public void TouchCatLoop()
        {
            // Loops part of the "lu" clip while this method is called repeatedly. A call with
            // currentTime inside 1.29 to 2.08 arms the flag, and a later call at or past 1.75
            // rewinds body and hand to 1.29. For example, 1.5 arms, 1.8 rewinds to 1.29 and
            // disarms, and 1.3 arms again.
            if (currentState.name == seasonName + "lu")
            {
                if (isTouchCatLoop)
                {
                    if (currentState.currentTime >= 1.75f)
                    {
                        isTouchCatLoop = false;
                        currentState = armature.animation.GotoAndPlayByTime(seasonName + actionName, 1.29f, 1);
                        handArmature.animation.GotoAndPlayByTime(seasonName + actionName, 1.29f, 1);
                    }

                    return;
                }

                if (currentState.currentTime >= 1.29f && currentState.currentTime <= 2.08f)
                {
                    isTouchCatLoop = true;
                }
            }
        }

        public void CheckIsTouchCat() {
            if (actionName == "lu") {
                // Waits for the one-shot touch clip to finish before returning to looping "gay"
                // and hiding the hand.
                if (currentState.isPlaying) {
                    return;
                }
                PlayAnimation("gay", -1);
                rightHand.SetActive(false);
            }
        }

        public void RoleSleep() {
            // Guarding on actionName keeps repeated calls from restarting the sleep loop.
            if (actionName.Equals("sleep")) {
                return;
            }
            PlayAnimation("sleep", -1);
        }

        public void RoleSober() {
            if (!actionName.Equals("sleep"))
            {
                return;
            }
            PlayAnimation("gay", -1);
        }

        public void PlayAnimation(string action, int playTime = 1) {
            actionName = action;
            currentState = armature.animation.Play(seasonName + actionName, playTime);
        }

        public void GotoAndPlayByTime() {
            // Keeps the playing clip's time and play count while switching to the current prefix
            // and action; currentState must already be set.
            currentState = armature.animation.GotoAndPlayByTime(seasonName + actionName, currentState.currentTime, currentState.playTimes);
        }
        public void GotoAndPlayByTime(string action) {
            actionName = action;
            currentState = armature.animation.GotoAndPlayByTime(seasonName + actionName, currentState.currentTime, currentState.playTimes);
        }

        private void OnDBHandAnimationEvent(string type, EventObject eventObject) {
            if (eventObject.name == "lu2") {
                rightHand.SetActive(false);
            }
        }

        protected override void OnDBAnimationEvent(string type, EventObject eventObject) {
            switch (eventObject.name) {
                // The ends of the touch, tou and read clips, each started with one play, return to
                // looping "gay".
                case "lu2":
                case "tou2":
                case "read2":
                    PlayAnimation("gay", -1);
                    break;
                case "skr2":
                    // Every third "skr2" ends the head action, returns to looping "gay" and resets
                    // the count.
                    mailbox.sortingOrder = mailboxLayer - 2;
                    headCount++;

                    if (headCount == headMaxCount) {
                        PlayAnimation("gay", -1);
                        headCount = 0;
                    }

                    break;
                case "gay3":
                case "skr3":
                    mailbox.sortingOrder = mailboxLayer;
                    break;
                case "gay1":
                case "skr1":
                    mailbox.sortingOrder = mailboxLayer - 2;
                    break;
                case "gay2":
                    mailbox.sortingOrder = mailboxLayer - 2;
                    stampCount++;

                    // After ten "gay2" events, a switchAction event carries a callback. Whoever
                    // handles it picks "read" (true) or "tou" (false), and the count resets
                    // whether or not the callback runs.
                    if (stampCount == stampMaxCount) {
                        Singleton<EventManager>.Instance.DispatchEvent("switchAction", new UnitEventClass<System.Action<bool>>().SetValue((isRead) => {
                            if (isRead) {
                                PlayAnimation("read", 1);
                            }
                            else {
                                PlayAnimation("tou", 1);
                            }
                        }));
                        stampCount = 0;
                    }

                    break;
            }
        }

        public override void HideUnit() {
            base.HideUnit();
            
            rightHand.SetActive(false);
            appendSprite.SetActive(false);
            // Out stops the room timer in UnitUpdate; ShowUnit sets Room, which resumes it.
            State = RoleState.Out;
        }

        public override void ShowUnit() {
            base.ShowUnit();
            appendSprite.SetActive(true);
            State = RoleState.Room;
        }
    }
}
