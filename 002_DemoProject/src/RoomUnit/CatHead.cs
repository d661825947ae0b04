/*
 * Shows a DragonBones cat head whose playback speed can be raised while shown and is reset when
 * hidden.
 */
using RoomUnit;

namespace RoomUnit
{
	public class CatHead : UnitDragonBones, IUnitHandler
	{
		private DragonBones.AnimationState animationState;

		public bool IsShown
		{
			get
			{
				return gameObject.activeSelf;
			}
		}

		public override void Init(UnitManager manager)
		{
			base.Init(manager);
			armature = BuildDragonBone(ArmatureName.CATHEAD, gameObject, false);
			armature.sortingOrder = 12;
			armature.animation.timeScale = 0.3f;
			gameObject.SetActive(false);
		}

		public void AccelerateAnimation(float time)
		{
			// Each call adds 1 - time while the speed is under 5. For example, time 0.4 adds 0.6,
			// so the speed can end slightly above 5, and a time above 1 lowers it.
			if (animationState != null && animationState.timeScale < 5f)
			{
				animationState.timeScale += 1f - time;
			}
		}

		/// <summary>
		/// Carries the current speed over to the new animation, starting at 0.3 when none has
		/// played since the head was last hidden.
		/// </summary>
		public void PlayAnimation(string name, int playTime = 1)
		{
			float timeScale = 0.3f;
			if (animationState != null)
			{
				timeScale = animationState.timeScale;
			}
			animationState = armature.animation.Play(name, playTime);
			animationState.timeScale = timeScale;
		}

		public void ShowUnit()
		{
			gameObject.SetActive(true);
		}

		public void HideUnit()
		{
			gameObject.SetActive(false);
			// Rewinds to the first frame of Supreme and resets the animation, so the next show
			// starts from a rest pose.
			armature.animation.GotoAndPlayByFrame("Supreme", 0, 1);
			armature.animation.Reset();
			animationState = null;
		}
	}
}
