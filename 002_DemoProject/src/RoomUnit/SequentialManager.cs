/*
 * Start sends the saved room settings to listeners: "season" gets the saved SEASON int, or 1 if
 * the key is missing, and CALENDARY gets the saved MONTH string, or "05" if it is missing.
 */
using UnityEngine;
using RoomUnit;

namespace RoomUnit
{
	public sealed class SequentialManager
	{
        public SequentialManager()
        {

        }

        public void Start()
        {
            Singleton<EventManager>.Instance.DispatchEvent("season", new UnitEventClass<int>().SetValue(PlayerPrefs.HasKey(PlayerPrefsKey.SEASON) ? PlayerPrefs.GetInt(PlayerPrefsKey.SEASON) : 1));
            Singleton<EventManager>.Instance.DispatchEvent(RoomObjectType.CALENDARY, new UnitEventClass<string>().SetValue(PlayerPrefs.HasKey(PlayerPrefsKey.MONTH) ? PlayerPrefs.GetString(PlayerPrefsKey.MONTH) : "05"));
        }
    }
}
