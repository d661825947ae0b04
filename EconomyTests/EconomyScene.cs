/*
 * Builds the economy forms in code the way their prefabs hold them: each form gets its script, the
 * children it looks up by name, and the inspector fields filled. Forms are then opened through
 * UIManager, and the tests read results back from the live objects under the canvas.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using BRARILIO;
using DemoProject;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>
    /// The fixed bar and the pop-ups around it, built as their prefabs hold them (children found by
    /// name, inspector fields set), opened through the game's UIManager.
    /// </summary>
    public abstract class EconomyScene : GameTest
    {
        /// <summary>
        /// Canvas paths of the opened fixed bar and of the pop-up layer; tests append child names
        /// to them.
        /// </summary>
        protected const string Fixed = "Canvas(Clone)/Fixed/FixedForm(Clone)";
        protected const string PopUp = "Canvas(Clone)/PopUp/";

        /// <summary>
        /// Sends only pointer-up, the event EventTriggerListener.onUp answers, which is what
        /// RigisterButtonObjectEvent wires.
        /// </summary>
        protected static void Click(string path)
        {
            ExecuteEvents.Execute(GameObject.Find(path), new PointerEventData(), ExecuteEvents.pointerUpHandler);
        }

        /// <summary>
        /// Stamina as displayed, "current/cap", read from the live FixedForm.
        /// </summary>
        protected static string Stamina => Live<FixedForm>(Fixed).pPText.text;
        protected static string Coins => Live<Text>(Fixed + "/Money/BackGround/MonyText").text;

        /// <summary>Stamina and cap as saved, the time away, then FixedForm opened and started.</summary>
        protected static FixedForm OpenFixedForm(float power = 50, float max = 50, double minutesAway = 0)
        {
            PlayerPrefs.SetFloat("PhysicalPower", power);
            PlayerPrefs.SetFloat("PhysicalPowerMax", max);
            GameData.GetData<PlayerData>().outTime = DateTime.Now.AddMinutes(-minutesAway).Ticks;
            GameData.SaveData(typeof(PlayerData));

            FixedForm form = FixedFormPrefab();

            UIManager.GetInstance().ShowUIForms("FixedForm");
            Engine.Frame();
            return Live<FixedForm>(Fixed);
        }

        /// <summary>
        /// btnConfirm and btnCancel get no field because the window looks them up by name.
        /// </summary>
        protected static void HintWindowPrefab()
        {
            GameObject go = Prefab("UIPrefab/HintWindow", "HintWindow", typeof(HintWindow));
            var hint = go.GetComponent<HintWindow>();
            hint.text = Child(go, "Text", typeof(Text)).GetComponent<Text>();
            hint.GoOut = Child(go, "GoOut");
            Child(go, "btnConfirm");
            Child(go, "btnCancel");
        }

        protected static void PropertiesWindowPrefab()
        {
            GameObject go = Prefab("UIPrefab/PropertiesWindow", "PropertiesWindow", typeof(PropertiesWindow));
            var window = go.GetComponent<PropertiesWindow>();
            // Four showcase texts, Grid0 to Grid3.
            window._showcaseText = new Text[4];
            for (int i = 0; i < 4; i++)
            {
                window._showcaseText[i] = Child(go, "Grid" + i, typeof(Text)).GetComponent<Text>();
            }
            Child(go, "Close");
        }

        /// <summary>Two showcases of 12 slots each, the tags and the Buy/Inquiry/Acquire pop-ups.</summary>
        protected static void GameStorePrefab()
        {
            GameObject go = Prefab("UIPrefab/GameStore", "GameStore", typeof(GameStore));
            var store = go.GetComponent<GameStore>();
            store.animBack = go.AddComponent<Animator>();
            store.commodity_1_Image = Sprites(12);
            store.commodity_2_Image = Sprites(4);
            GameObject case1 = Child(go, "Showcase_1", typeof(RectTransform));
            GameObject case2 = Child(go, "Showcase_2", typeof(RectTransform));
            store.rectShowcase_1 = case1.GetComponent<RectTransform>();
            store.rectShowcase_2 = case2.GetComponent<RectTransform>();
            Slots(case1, out store._showcase_1_Objects, out store._showcase_1_HasBeenSoldOut, out store._showcase_1_Image, out store._showcase_1_Text);
            Slots(case2, out store._showcase_2_Objects, out store._showcase_2_HasBeenSoldOut, out store._showcase_2_Image, out store._showcase_2_Text);
            store.shelfTags = new[] { Child(go, "Tag_1", typeof(Image)).GetComponent<Image>(), Child(go, "Tag_2", typeof(Image)).GetComponent<Image>() };
            store.moneyText = Child(go, "MoneyText", typeof(Text)).GetComponent<Text>();
            store.MallTips = Child(go, "MallTips");
            store.Buy = Child(store.MallTips, "Buy");
            store.acquireDescribeText = Child(store.Buy, "Describe", typeof(Text)).GetComponent<Text>();
            store.buyShowImage = Child(store.Buy, "Image", typeof(Image)).GetComponent<Image>();
            store.buyText = Child(store.Buy, "Text", typeof(Text)).GetComponent<Text>();
            store.Inquiry = Child(store.MallTips, "Inquiry");
            store.functionalDescriptionText = Child(store.Inquiry, "Describe", typeof(Text)).GetComponent<Text>();
            store.inquiryHintText = Child(store.Inquiry, "Hint", typeof(Text)).GetComponent<Text>();
            store.inquiryNumber = Child(store.Inquiry, "Number", typeof(Text)).GetComponent<Text>();
            store.Acquire = Child(store.MallTips, "Acquire");
            store.acquireShowImage = Child(store.Acquire, "Image", typeof(Image)).GetComponent<Image>();
            store.acquireCongratulationText = Child(store.Acquire, "Text", typeof(Text)).GetComponent<Text>();
        }

        /// <summary>
        /// Every slot gets SoldOut, Image and Price children in slot order, so index i in all four
        /// arrays is the same slot.
        /// </summary>
        private static void Slots(GameObject showcase, out GameObject[] objects, out GameObject[] soldOut, out Image[] images, out Text[] texts)
        {
            objects = new GameObject[12];
            soldOut = new GameObject[12];
            images = new Image[12];
            texts = new Text[12];
            for (int i = 0; i < 12; i++)
            {
                objects[i] = Child(showcase, "Slot_" + i);
                soldOut[i] = Child(objects[i], "SoldOut");
                images[i] = Child(objects[i], "Image", typeof(Image)).GetComponent<Image>();
                texts[i] = Child(objects[i], "Price", typeof(Text)).GetComponent<Text>();
            }
        }

        /// <summary>Nine achievement rows, each with its claim armature.</summary>
        protected static void AccomplishmentPanelPrefab()
        {
            GameObject go = Prefab("UIPrefab/AccomplishmentPanel", "AccomplishmentPanel", typeof(AccomplishmentPanel));
            var panel = go.GetComponent<AccomplishmentPanel>();
            panel.sprite = Sprites(2);
            panel.anim_Close = go.AddComponent<Animator>();
            panel.parentTransform = Child(go, "Content").transform;
            panel.buttonImages = new Image[9];
            panel.gameObjects = new GameObject[9];
            panel.texts = new Text[9];
            panel.buttonTexts = new Text[9];
            panel.childTransform = new Transform[9];
            panel.unityArmatureComponents = new DragonBones.UnityArmatureComponent[9];
            for (int i = 0; i < 9; i++)
            {
                GameObject row = Child(panel.parentTransform.gameObject, "Row_" + i);
                panel.childTransform[i] = row.transform;
                panel.buttonImages[i] = Child(row, "Button", typeof(Image)).GetComponent<Image>();
                panel.buttonTexts[i] = Child(panel.buttonImages[i].gameObject, "Text", typeof(Text)).GetComponent<Text>();
                panel.gameObjects[i] = Child(row, "Mark");
                panel.texts[i] = Child(row, "Text", typeof(Text)).GetComponent<Text>();
                GameObject armature = Child(row, "领取", typeof(DragonBones.UnityArmatureComponent));
                // Claim armatures start inactive.
                armature.SetActive(false);
                panel.unityArmatureComponents[i] = armature.GetComponent<DragonBones.UnityArmatureComponent>();
            }
        }

        /// <summary>
        /// The advert sprites and pop-up layout the menu's ad flow uses.
        /// </summary>
        protected static void MenuPanelPrefab()
        {
            GameObject go = Prefab("UIPrefab/Menu Panel", "Menu Panel", typeof(MenuPanel));
            var menu = go.GetComponent<MenuPanel>();
            menu.anim = go.AddComponent<Animator>();
            menu.Advertising = Child(go, "Advertising");
            menu.guanGaoImage = Child(menu.Advertising, "GuanGao", typeof(Image), typeof(Button)).GetComponent<Image>();
            menu.gunaGaoButton = menu.guanGaoImage.GetComponent<Button>();
            menu.lizitiexiao = Child(menu.Advertising, "Lizi");
            menu.AdvertisingPanel = Child(go, "AdvertisingPanel");
            // AdvertisingPanel starts hidden, so the ad test can tell an open that is refused from
            // one that succeeds.
            menu.AdvertisingPanel.SetActive(false);
            menu.guanGaos = Sprites(6);
        }

        /// <summary>A form the game opens whose own job is another issue's: only its form script.</summary>
        protected static void PlainForm(string name)
        {
            // With only BaseUIForm on it, the form keeps the default Normal type and opens under
            // the canvas's Normal layer, where the cat test looks for FeedCatPanel.
            Prefab("UIPrefab/" + name, name, typeof(BaseUIForm));
        }

        private static Sprite[] Sprites(int count)
        {
            var sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                // Sprites are named sprite0, sprite1 and so on.
                sprites[i] = new Sprite { name = "sprite" + i };
            }
            return sprites;
        }
    }
}
