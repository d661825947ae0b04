/*
 * Unit base that holds skeletal-animation data and an armature. Subclasses override
 * OnDBAnimationEvent, which does nothing here. BuildDragonBone returns null when no data is set
 * and otherwise calls DBHelper.
 */
using UnityEngine;
using DragonBones;

namespace RoomUnit
{
    public class UnitDragonBones : UnitComponent
    {
        //骨骼动画类型
        public UnityDragonBonesData dragonBoneData;

        protected UnityArmatureComponent armature;

        public UnitDragonBones()
        {
        }

        protected virtual void OnDBAnimationEvent(string type, EventObject eventObject)
        {
        }

        protected UnityArmatureComponent BuildDragonBone(string armatureName, GameObject gameObject = null, bool isUGUI = false)
        {
            if (this.dragonBoneData == null)
            {
                return null;
            }

            return DBHelper.BuildDragonBone(this.dragonBoneData, armatureName, gameObject, isUGUI);
        }
    }
}
