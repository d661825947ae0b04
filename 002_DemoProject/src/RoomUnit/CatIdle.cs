/*
 * Drives the cat's DragonBones animation, its fade-in and its reaction to clicks. Init builds the
 * armature, takes its atlas material and a sibling sleep object, and listens for frame events.
 * Those events put the cat back into "sleepy" after each one-shot action, and every fifth
 * "sleepy2" event plays "ha". A click may open a bubble panel, then either swaps the cat for the
 * sleep object or plays a random idle. SwitchIdle schedules a fade-in that UnitUpdate advances
 * each frame.
 */
using DragonBones;
using UnityEngine;

namespace RoomUnit
{
    public sealed class CatIdle : UnitAction,IUnitAction
    {
        public Material material;

        private bool isWork;
        private float offsetColor;
        private float sleepCount;
        private float sleepCountMax = 5;
        private string[] catIdleAction = new string[] { "boom", "ha", "niu" };
        private bool isRoleOut;

        private GameObject catSleep;

        public override void Init(UnitManager manager)
        {
            base.Init(manager);
            // The parent must have a child named "CatSleep(Clone)"; otherwise Find returns null
            // and reading gameObject throws.
            catSleep = transform.parent.Find("CatSleep(Clone)").gameObject;
            armature = BuildDragonBone("Cat", gameObject,false);
            material = dragonBoneData.textureAtlas[0].material;
            armature.sortingOrder = 6;
            armature.armature.flipX = true;
            armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);
            armature.animation.Play("sleepy", -1);
        }

        public void UnitUpdate()
        {
            if (isWork) {
                // Alpha grows by 0.1 per frame, so a fade that starts at 0 takes about ten
                // UnitUpdate calls; it is then set to exactly 1 and the fade stops.
                offsetColor += 0.1f;
                material.color = new Color(1, 1, 1, offsetColor);
                if (offsetColor >= 1) {
                    material.color = new Color(1, 1, 1, 1);
                    isWork = false;
                }
            }
        }

        public void SwitchIdle()
        {
            // Invoke finds the method by its name string, so renaming InvokeSwitchIdle makes this
            // call silently do nothing.
            Invoke("InvokeSwitchIdle", 0.4f);
        }



        private void InvokeSwitchIdle()
        {
            isWork = true;
            ShowUnit();
            Color materialColor = material.color;
            offsetColor = 0;
            // Alpha goes to 0 and isWork is set, so the next UnitUpdate calls fade the cat in from
            // fully transparent.
            material.color = new Color(materialColor.r, materialColor.g, materialColor.b, 0);
        }


        protected override void OnDBAnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name) {
                // One-shot idle actions end with these events, and the cat goes back to the sleepy
                // animation.
                case "boom2":
                case "ha2":
                case "niu2": 
                    armature.animation.Play("sleepy", -1);
                    break;
                case "sleepy2":
                    sleepCount++;
                    // Example: on the fifth "sleepy2" event sleepCount equals 5, "ha" plays once
                    // and the count restarts; "ha2" then brings back "sleepy".
                    if (sleepCount == sleepCountMax) {
                        armature.animation.Play("ha", 1);
                        sleepCount = 0;
                    }
                    break;
            }
        }

        public void PlayDBAnimation(string name,int playTime = 1)
        {
             armature.animation.Play(name, playTime);
        }

        public void HideCatSleep()
        {
            catSleep.SetActive(false);
        }

        public void RoleOut(bool isOut)
        {
            isRoleOut = isOut;
        }

        public override void MouseDown()
        {
            base.MouseDown();
        }


        public override void MouseUp()
        {
            // isRoleOut is set only through RoleOut, and while it is true no bubble panel opens.
            if (!isRoleOut) {
                Singleton<UnitUIManager>.Instance.ShowUIForms("CatBubblePanel");
            }
            // Random.value lies in [0, 1], so the cat hides in roughly 30% of clicks.
            float value = Random.value;
            if (value > 0.7f) {
                HideUnit();
                catSleep.SetActive(true);
            } else {
                if (catSleep.activeSelf) {
                    HideCatSleep();
                    ShowUnit();
                }
                // The integer Random.Range excludes its upper bound, so this picks index 0, 1 or 2
                // of the three idle names.
                PlayDBAnimation(catIdleAction[Random.Range(0, 3)]);
            }
        }
    }

}
