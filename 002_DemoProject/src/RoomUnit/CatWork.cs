/*
 * Drives a cat unit that starts hidden and is shown by Work, which stores a CatHandler and plays
 * "looksix". Frame events from its DragonBones armature then run the sequence: "looksix2" reveals
 * the sibling envelope object, "jump1" hides it, and "jump2" hides the cat and reports false
 * through the stored handler.
 */
namespace RoomUnit
{
    using UnityEngine;
    using DragonBones;

    public sealed class CatWork : UnitAction {
        public GameObject envelope = null;
        private CatHandler handler = null;

        public override void Init(UnitManager manager) {
            base.Init(manager);
            // The envelope is looked up among its siblings by its instance name, so it must
            // already exist under the same parent when Init runs; if it is missing, this line
            // throws.
            envelope = transform.parent.Find("信(Clone)").gameObject;
            armature = BuildDragonBone("CatWork", gameObject, false);
            armature.sortingOrder = 6;
            armature.armature.flipX = true;
            armature.AddDBEventListener(EventObject.FRAME_EVENT, OnDBAnimationEvent);

            HideUnit();
        }

        public void Work(CatHandler handler) {
            this.handler = handler;
            
            ShowUnit();
            PlayDBAnimation("looksix", -1);
        }

        protected override void OnDBAnimationEvent(string type, EventObject eventObject) {
            switch (eventObject.name) {
                case "looksix2":
                    if (!envelope.activeSelf) {
                        envelope.SetActive(true);
                    }
                    break;
                case "jump1":
                    envelope.SetActive(false);
                    break;
                case "jump2":
                    HideUnit();

                    if (handler == null) {
                        return;
                    }

                    handler(false);
                    break;
            }
        }

        public void PlayDBAnimation(string name, int playTime = 1) {
            armature.animation.Play(name, playTime);
        }

        public override void MouseDown() {}

        public override void MouseUp() {}
    }
}
