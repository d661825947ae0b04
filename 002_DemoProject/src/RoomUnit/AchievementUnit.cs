/*
 * Plays queued achievement animations on a DragonBones armature with a glow and particle effect. A
 * queued name such as one_1 plays once, and its frame event one_1e starts the glow, switches to
 * one_2 and waits for a release. A release, or three seconds after the animation started, plays
 * one_3 and shrinks the glow. The one_3e event resets the glow and starts the next queued name;
 * when the queue is empty it hides the unit, calls the stored handler with false and dispatches
 * closeAchievement.
 */
using DragonBones;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace RoomUnit
{
    public sealed class AchievementUnit : UnitDragonBones, IUnitAction
    {
        private GameObject achievementObj;

        private Queue<string> achievementQueue;
        private string dbName;

        private bool isDown;

        public Animator glowAnimator;
        private UnityEngine.Transform glowTransform;
        private bool isScale;

        //3S自动收回
        private float autoTime = 3f;
        private bool isClick;
        private bool isShow;
        private float time;

        private UnitEventClass<bool> unitEvent = new UnitEventClass<bool>();

        SpriteRenderer sr;

        ParticleSystem ps;

        CatHandler catHandler;

        public override void Init(UnitManager manager)
        {
            // The glow, particle and achievement frame objects are found by name, so they must
            // already exist in the scene when Init runs.
            glowAnimator = transform.parent.Find("发光(Clone)").GetComponent<Animator>();
            ps = GameObject.Find("成就粒子(Clone)").GetComponent<ParticleSystem>();
            achievementObj = GameObject.Find("AchievementFrame(Clone)").transform.GetChild(0).gameObject;
            armature = GetComponent<UnityArmatureComponent>();

            armature.sortingOrder = 15;
            armature.AddEventListener("frameEvent", OnDBAnimationEvent);
            achievementQueue = new Queue<string>();

            // The unit and glow start hidden; DispatchQueue activates the unit when something is
            // queued.
            gameObject.SetActive(false);
            glowAnimator.gameObject.SetActive(false);

            glowTransform = glowAnimator.gameObject.transform;
            sr = glowAnimator.GetComponent<SpriteRenderer>();
            ShowAchievement();
        }

        public void UnitUpdate()
        {
            if (isScale)
            {
                // The scale vector moves toward zero by 10 per second. Alpha drops by 1 minus the
                // x scale each frame, so fading only takes effect once x is below 1.
                glowTransform.localScale = Vector3.MoveTowards(glowTransform.localScale, Vector3.zero, 10 * Time.deltaTime);
                var tempColor = sr.color;
                tempColor.a -= 1 - glowTransform.localScale.x;
                sr.color = tempColor;
            }

            // Once shown and not yet clicked, the unit simulates a release after autoTime seconds
            // counted from DispatchQueue. isClick limits this to once per shown achievement.
            if (isShow && !isClick)
            {
                time += Time.deltaTime;
                if (time > autoTime)
                {
                    isClick = true;
                    MouseUp();
                }
            }
        }


        private void ShowAchievement()
        {
            if (AchievementHelper.AchievementInfos.Count > 0)
            {
                achievementObj.SetActive(true);
            }
        }

        public void ShowAchievement(int index)
        {
            achievementObj.SetActive(true);
        }

        protected override void OnDBAnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name)
            {
                case "one_1e":
                case "two_1e":
                case "three_1e":
                case "four_1e":
                    // An already active glow is restarted from its first frame; otherwise
                    // activating it starts it.
                    if (glowAnimator.gameObject.activeSelf)
                    {
                        glowAnimator.Play("Achievement", 0, 0f);
                    }
                    else
                    {
                        glowAnimator.gameObject.SetActive(true);
                    }
                    // Switches to the middle animation, e.g. one_2, and lets MouseUp act through
                    // isDown.
                    armature.animation.Play($"{dbName}_2");

                    isDown = true;
                    break;
                case "one_3e":
                case "two_3e":
                case "three_3e":
                case "four_3e":
                    // Stops the shrink and restores the glow's white colour, 2x scale and hidden
                    // state for the next achievement.
                    isScale = false;
                    sr.color = Color.white;
                    glowTransform.localScale = new Vector3(2, 2, 1);
                    glowAnimator.gameObject.SetActive(false);

                    // Chains to the next queued achievement; only when none remain is the unit
                    // hidden and the waiting handler told false.
                    if (!DispatchQueue())
                    {
                        gameObject.SetActive(false);
                        catHandler?.Invoke(false);
                        Singleton<EventManager>.Instance.DispatchEvent("closeAchievement", null);
                    }
                    break;

            }
        }

        private void ShowAchievement(string achievementName)
        {
            ShowAchievement();
        }

        public void AddQueue(string achievementName)
        {
            AddAchievement("one_1");
        }

        public void UseQueue(CatHandler handler)
        {
            // Touch is switched off and a cover panel shown first. The handler is stored for when
            // the queue runs out, or called at once if nothing is queued.
            Singleton<EventManager>.Instance.DispatchEvent("UITouchOff", unitEvent.SetValue(false));
            Singleton<UnitUIManager>.Instance.ShowUIForms("CoverPanel");
            if (DispatchQueue())
            {
                catHandler = handler;
            }
            else
            {
                Singleton<EventManager>.Instance.DispatchEvent("closeAchievement", null);
                handler(false);
            }
        }

        private void AddAchievement(string name)
        {
            achievementQueue.Enqueue(name);
        }


        private bool DispatchQueue()
        {
            if (achievementQueue == null || achievementQueue.Count <= 0) return false;

            var name = achievementQueue.Dequeue();

            // The part before the first underscore names the animation set: one_1 gives one, used
            // to build one_2 and one_3.
            dbName = name.Split('_')[0];

            gameObject.SetActive(true);
            armature.animation.Play(name, 1);
            ps.Play();
            isClick = false;
            isShow = true;
            time = 0;

            return true;
        }

        public override void MouseUp()
        {
            base.MouseUp();
            // Acts only after the entry animation's frame event set isDown, so earlier releases do
            // nothing; clearing it makes the exit play once.
            if (isDown)
            {
                isDown = false;
                isScale = true;
                armature.animation.Play($"{dbName}_3", 1);
            }
        }
    }
}
