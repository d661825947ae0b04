/*
 * Plays a one-shot coin animation on this object's DragonBones armature, picking the money or
 * money1 clip by the iPhoneX flag. Its money2 frame event plays a sound and dispatches a coin
 * event, and money3 deactivates the object so SetCoin can reuse it later.
 */
using DragonBones;
using RoomUnit;
using UnityEngine;

public class AwardCoin : UnitDragonBones
{
	public bool IsActive
	{
		get
		{
			return gameObject.activeSelf;
		}
	}

	private void Start()
	{
		armature = GetComponent<UnityArmatureComponent>();
		if (!DemoProject.StartProject.iPhoneX)
		{
			armature.animation.Play("money", 1);
		}
		else
		{
			armature.animation.Play("money1", 1);
		}
		armature.AddDBEventListener("frameEvent", OnDBAnimationEvent);
	}

	protected override void OnDBAnimationEvent(string type, EventObject eventObject)
	{
		if (eventObject.name == "money2")
		{
			UnitySingleton<AudioManager>.Instance.PlayEffectAudio("金币获得");
			Singleton<EventManager>.Instance.DispatchEvent("coin", null);
		}
		else if (eventObject.name == "money3")
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Reactivates a coin that money3 hid and replays its clip on the armature that Start fetched.
	/// </summary>
	public void SetCoin()
	{
		gameObject.SetActive(true);
		if (!DemoProject.StartProject.iPhoneX)
		{
			armature.animation.Play("money", 1);
		}
		else
		{
			armature.animation.Play("money1", 1);
		}
	}
}
