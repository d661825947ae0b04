/*
 * Settings pop-up with music and sound sliders. Display loads both values from PlayerPrefs and
 * defaults a missing key to 1. Close saves the values, applies them to the AudioManager volumes
 * and closes the form. Display and Redisplay call the inherited DispatchEvent with false and send
 * coquetrySound true; Close reverses both.
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class SetPanel : BaseUIForm
    {
       

        public Slider music; // 音乐
        public Slider sound; // 音效

        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }


        public void Close()
        {
            // Close is the only place in this class that saves slider values or applies them to
            // the AudioManager.
            PlayerPrefs.SetFloat("Music_Value", music.value);
            PlayerPrefs.SetFloat("Sound_Value", sound.value);
            UnitySingleton<AudioManager>.Instance.AlterBgmVolume(music.value);
            UnitySingleton<AudioManager>.Instance.AlterEffectVolume(sound.value);
            CloseUIForm();
            DispatchEvent(true);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound",unitEvent.SetValue(false));
        }

        public override void Display()
        {
            base.Display();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));
            if (PlayerPrefs.HasKey("Music_Value"))
            {
                music.value = PlayerPrefs.GetFloat("Music_Value");
            }
            else
            {
                // A missing key is first stored as 1 and then read back, so a first run shows full
                // volume and later reads find the key.
                PlayerPrefs.SetFloat("Music_Value", 1);
                music.value = PlayerPrefs.GetFloat("Music_Value");
            }

            if (PlayerPrefs.HasKey("Sound_Value"))
            {
                sound.value = PlayerPrefs.GetFloat("Sound_Value");
            }
            else
            {
                PlayerPrefs.SetFloat("Sound_Value", 1);
                sound.value = PlayerPrefs.GetFloat("Sound_Value");
            }
        }

        public override void Hiding()
        {
            // Hiding only calls the base; the closing events are sent from Close.
            base.Hiding();
          
        }

        public override void Redisplay()
        {
            base.Redisplay();
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));
        }
    }

}
