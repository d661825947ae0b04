/*
 * Bridges Unity to an Android ad class through JNI. Start caches the current activity and calls
 * GDTInit with false. ShowAD later builds a fresh Java object and calls GDTInit with true on that
 * cached activity. Error codes come back as strings to OnADError.
 */
using System;
using BRARILIO;
using UnityEngine;

public class ADManager : MonoBehaviour
{
    public static Action adCallback;

    static AndroidJavaClass mAndroidJavaClass;
    static AndroidJavaObject mAndroidJavaObject;

    void Start () 
    {
        mAndroidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        mAndroidJavaObject = mAndroidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject gdtAd = new AndroidJavaObject("com.postmanoftime.dormetix.GDTMain");
        gdtAd.Call("GDTInit", mAndroidJavaObject,false);
    }

    /// <summary>
    /// Needs Start to have run first, since it reuses the activity stored in the static field.
    /// </summary>
    public static void ShowAD()
    {
        AndroidJavaObject gdtAd = new AndroidJavaObject("com.postmanoftime.dormetix.GDTMain");
        gdtAd.Call("GDTInit", mAndroidJavaObject,true);
    }

    public void OnADError(String error)
    {
        Debug.Log(error);
        switch (error)
        {
            case "1000":
                break;
            case "1001":
                break;
            case "1002":
                break;
            case "1003":
                break;
            case "1004":
                break;
            case "1005":
                // Only code "1005" acts beyond logging; the callback is cleared after it runs, so
                // a repeated code cannot fire it twice.
                if(adCallback!=null)
                {
                    adCallback();
                    adCallback = null;
                }
                MessageCenter.SendMessage("AdvertisingAwards_2",
                    new KeyValuesUpdate("PLOT_MONEY", string.Empty));
                
                Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", new RoomUnit.UnitEventClass<bool>().SetValue(false));
                break;
        }
    }
}
