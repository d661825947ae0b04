/*
 * Drives a pop-up shelf panel with two parts: a strip of unlocked items that scrolls while a side
 * button is held, and eight slots the player fills by long-pressing an item and dragging it onto
 * one. A press marks a drag source in OnPointerDown. Update starts the drag after half a second of
 * holding, moves the drag image with the pointer, and passes the mouse release to BoothName. Slot
 * contents persist in PlayerPrefs under the keys in stDragging, each holding a sprite index or -1.
 * Dragging redraws every slot from those keys and reports each one through a "CollectionUnit"
 * event. The static shakeBool stays true for the length of a drag and is also read by Swing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DemoProject
{
    
    
    /// <summary>
    /// Presses and releases on this panel's own object arrive through the pointer handler methods
    /// below; the side buttons use EventTriggerListener callbacks instead.
    /// </summary>
    public class OtherShowcasePanel : BRARILIO.BaseUIForm, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler

    {

        /// <summary>
        /// Its anchoredPosition.x is the strip offset: 0 at the start, down to
        /// currentItems_Transform_x at the far end.
        /// </summary>
        public RectTransform currentItems_Transform;       //记录外部展示图位置

        public ScrollRect scrollRect;

        public Button leftButton;

        public Button rightButton;

        bool leftBool;     //记录是否点击了左键

        bool rightBool;     //记录是否点击了右键

        /// <summary>
        /// Copied from the strip's x when a side button goes down, then stepped by Update and
        /// written back to the strip.
        /// </summary>
        float currentItems_Transform_Value;       //记录外部展示图offsetY的值

        /// <summary>
        /// Set by a press on an item or a filled slot; cleared when the drag starts or when the
        /// pointer is released first.
        /// </summary>
        bool longPressBool;        //记录是否长按了对话框

        /// <summary>
        /// Counts down in Update and is reset to 0.5 seconds on each press.
        /// </summary>
        float longPressTime = 0.5f;        //记录长按时间长度

        Vector3 mousePositionOnScreen;       //保存当前屏幕的鼠标坐标



        public GameObject dragging;       //记录拖动时候的效果

        public Sprite[] draggingSprite;       //拖动时的图片



        /// <summary>
        /// Indexed like commodityName: entry i is activated when that item is unlocked.
        /// </summary>
        public GameObject[] commodityObject;        //记录所有展示柜子的游戏物体



        /// <summary>
        /// These serve as both PlayerPrefs keys and booth names; the number after the underscore is
        /// the 1-based slot number, so "_3" maps to draggingImage[2].
        /// </summary>
        string[] stDragging = new string[] { "_1", "_2", "_3", "_4", "_5", "_6", "_7", "_8" };        //记录八个展示柜的名称



        /// <summary>
        /// Each name is a PlayerPrefs key whose value "1" marks the item unlocked; the order
        /// matches commodityObject and the sprite indices chosen in OnPointerDown.
        /// </summary>
        string[] commodityName = new string[] { "小爸王", "龙珠", "磁带周杰伦", "擎天柱", "PS", "精灵球", "磁带迈克杰克逊" };     //记录七个商品的名字



        /// <summary>
        /// Filled by Start and Display; values 4 to 7 set the scroll limit in Scope, and Update
        /// scrolls only when it exceeds 3.
        /// </summary>
        int scope;        //记录一共解锁了多少

        float currentItems_Transform_x;        //记录现在解锁的多少左右移动的最大范围



        /// <summary>
        /// Deactivated while the panel is shown and reactivated by Close.
        /// </summary>
        GameObject gameManager;

        /// <summary>
        /// The UI camera, used in Update to place the drag image under the pointer.
        /// </summary>
        Camera camera;

        /// <summary>
        /// Corners of the booth rectangle chosen by BoothName, in world units: (l_x, l_y) is the
        /// lower left and (r_x, r_y) the upper right.
        /// </summary>
        float l_x;

        float l_y;

        float r_x;

        float r_y;



        /// <summary>
        /// Static so Swing can read it; true from the moment a drag starts until the left mouse
        /// button is released.
        /// </summary>
        public static bool shakeBool = false;        //是否开始抖动



        /// <summary>
        /// Handles the drop for one named booth: if the pointer lies strictly inside that booth's
        /// world rectangle, the dragged item (temporaryImage) is placed there, saved and reported.
        /// An item already in another slot is moved, not copied.
        /// </summary>
        void BoothName(string name)

        {

            // The booths form a grid of two columns (x -5.4 to 0.4 and 0.4 to 5.4) and four rows,
            // with odd numbers on the left; for example "_4" spans x 0.4 to 5.4 and y 1.9 to 4.9.
            switch (name)

            {
                case "_1":
                    l_x = -5.4f;
                    l_y = 5.2f;
                    r_x = 0.4f;
                    r_y = 8f;
                    break;

                case "_2":
                    l_x = 0.4f;
                    l_y = 5.2f;
                    r_x = 5.4f;
                    r_y = 8f;
                    break;

                case "_3":
                    l_x = -5.4f;
                    l_y = 1.9f;
                    r_x = 0.4f;
                    r_y = 4.9f;
                    break;

                case "_4":
                    l_x = 0.4f;
                    l_y = 1.9f;
                    r_x = 5.4f;
                    r_y = 4.9f;
                    break;

                case "_5":
                    l_x = -5.4f;
                    l_y = -1.4f;
                    r_x = 0.4f;
                    r_y = 1.5f;
                    break;

                case "_6":
                    l_x = 0.4f;
                    l_y = -1.4f;
                    r_x = 5.4f;
                    r_y = 1.5f;
                    break;

                case "_7":
                    l_x = -5.4f;
                    l_y = -4.8f;
                    r_x = 0.4f;
                    r_y = -1.8f;
                    break;

                case "_8":
                    l_x = 0.4f;
                    l_y = -4.8f;
                    r_x = 5.4f;
                    r_y = -1.8f;
                    break;

                default:

                    break;

            }



            // The pointer is projected at the main camera's far clip distance to get its world x
            // and y; the z of the result is not tested.
            Vector3 mPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, Camera.main.farClipPlane));



            // The bounds are strict, so a point exactly on an edge such as x = 0.4 falls in
            // neither column. Example: world point (2, 3) passes with name "_4" and fails with
            // "_3".
            if (mPosition.x > l_x && mPosition.y > l_y && mPosition.x < r_x && mPosition.y < r_y)

            {

                // "_4".Split('_') gives "" and "4", so slotNumber is 4 and the image used is
                // draggingImage[3].
                string[] nameParts = name.Split('_');

                int slotNumber = int.Parse(nameParts[1]);



                // Looks for a slot already holding this sprite index so the item appears only
                // once; the first match is emptied, and the method returns after placing the item.
                for (int i = 0; i < stDragging.Length; i++)

                {

                    if (PlayerPrefs.GetInt(stDragging[i]) == temporaryImage)

                    {

                        PlayerPrefs.SetInt(stDragging[i], -1);

                        // Redraws all slots with the old slot already empty before the new slot is
                        // filled, so the event for the emptied slot goes out first.
                        Dragging();



                        draggingImage[slotNumber - 1].sprite = draggingSprite[temporaryImage];

                        draggingImage[slotNumber - 1].color = new Color(1, 1, 1, 1);



                        // Saving under the booth name makes the placement survive a restart;
                        // Dragging reads the same key.
                        PlayerPrefs.SetInt(name, temporaryImage);



                        Singleton<EventManager>.Instance.DispatchEvent("CollectionUnit", new CollectionProp() { spriteName = draggingSprite[temporaryImage].name, nodeIndex = slotNumber });

                        return;

                    }

                }



                // No slot held this item, so it is placed without emptying any other slot.
                draggingImage[slotNumber - 1].sprite = draggingSprite[temporaryImage];

                draggingImage[slotNumber - 1].color = new Color(1, 1, 1, 1);



                PlayerPrefs.SetInt(name, temporaryImage);

                Singleton<EventManager>.Instance.DispatchEvent("CollectionUnit", new CollectionProp() { spriteName = draggingSprite[temporaryImage].name, nodeIndex = slotNumber });

            }

        }



        void Awake()

        {

            // Sets the pop-up type, show mode and transparency values that BaseUIForm reads for
            // this form.
            CurrentUIType.UIForms_Type = BRARILIO.UIFormType.PopUp;

            CurrentUIType.UIForms_ShowMode = BRARILIO.UIFormShowMode.ReverseChange;

            CurrentUIType.UIForm_LucencyType = BRARILIO.UIFormLucenyType.Lucency;

            // Both objects are found by name once: GameManager is toggled in Display and Close,
            // and UICamera drives drag tracking in Update.
            gameManager = GameObject.Find("GameManager");

            camera = GameObject.Find("UICamera").GetComponent<Camera>();

        }

        void Start()
        {
            currentItems_Transform = currentItems_Transform.transform as RectTransform;
            // Press and release are reported separately so the strip keeps moving for as long as a
            // button is held.
            BRARILIO.EventTriggerListener.Get(leftButton.gameObject).onDown = OnButtonDown;
            BRARILIO.EventTriggerListener.Get(rightButton.gameObject).onDown = OnButtonDown;
            BRARILIO.EventTriggerListener.Get(leftButton.gameObject).onUp = OnButtonUP;
            BRARILIO.EventTriggerListener.Get(rightButton.gameObject).onUp = OnButtonUP;

            // An item counts as unlocked when its PlayerPrefs string equals "1"; each unlocked
            // item enables its showcase object and adds one to scope.
            for (int i = 0; i < commodityName.Length; i++)
            {
                if (PlayerPrefs.GetString(commodityName[i]) == "1")
                {
                    commodityObject[i].SetActive(true);
                    scope++;
                }
            }

            // Scope must run after the count; Dragging then restores the saved slot contents.
            Scope();

            Dragging();



            // With the iPhoneX flag, the panel loses 80 units of height and moves down 40. With
            // stretched anchors and a centred pivot, this keeps the bottom edge and lowers the top
            // edge by 80.
            if (StartProject.iPhoneX)
            {

                RectTransform rectTransform = gameObject.GetComponent<RectTransform>();

                rectTransform = rectTransform.transform as RectTransform;

                rectTransform.sizeDelta = new Vector2(0, -80f);

                rectTransform.anchoredPosition = new Vector2(0, -40f);

            }

        }



        /// <summary>
        /// Rebuilds all eight slot images from PlayerPrefs. A value of 0 or more picks a sprite. A
        /// negative value hides the slot with alpha 0 and no sprite. A missing key is saved as -1
        /// without sending an event.
        /// </summary>
        void Dragging()

        {

            for (int i = 0; i < stDragging.Length; i++)

            {

                if (PlayerPrefs.HasKey(stDragging[i]))

                {

                    if (PlayerPrefs.GetInt(stDragging[i]) >= 0)

                    {
                        draggingImage[i].color = new Color(1, 1, 1, 1);
                        draggingImage[i].sprite = draggingSprite[PlayerPrefs.GetInt(stDragging[i])];
                        // nodeIndex comes from the key's number, so slot i is reported as i + 1.
                        Singleton<EventManager>.Instance.DispatchEvent("CollectionUnit", new CollectionProp() { spriteName = draggingSprite[PlayerPrefs.GetInt(stDragging[i])].name, nodeIndex = int.Parse(stDragging[i].Split('_')[1]) });
                    }

                    else

                    {

                        draggingImage[i].color = new Color(0, 0, 0, 0);

                        draggingImage[i].sprite = null;

                        // An empty slot is still reported, with a null sprite name.
                        Singleton<EventManager>.Instance.DispatchEvent("CollectionUnit", new CollectionProp() { spriteName = null, nodeIndex = int.Parse(stDragging[i].Split('_')[1]) });

                    }

                }

                else

                {

                    // Storing -1 here means later reads, including BoothName's search, treat the
                    // slot as empty.
                    PlayerPrefs.SetInt(stDragging[i], -1);

                    draggingImage[i].color = new Color(0, 0, 0, 0);

                }

            }

        }



        /// <summary>
        /// Plays the click sound on every press, then starts the long-press timer only when the
        /// object under the pointer has the tag "OtherShowcase" or "OtherShowcase2".
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)

        {

            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");



            if (eventData.pointerEnter != null && eventData.pointerEnter.tag != null)

            {

                if (eventData.pointerEnter.tag == "OtherShowcase")

                {

                    longPressBool = true;

                    longPressTime = 0.5f;



                    // The sprite name picks the drag image and the index saved in temporaryImage;
                    // indices follow commodityName order. A name not listed leaves temporaryImage
                    // at its previous value.
                    switch (eventData.pointerEnter.GetComponent<Image>().sprite.name)

                    {

                        case "小爸王":

                            dragging.GetComponent<Image>().sprite = draggingSprite[0];

                            temporaryImage = 0;

                            break;

                        case "龙珠":

                            dragging.GetComponent<Image>().sprite = draggingSprite[1];

                            temporaryImage = 1;

                            break;

                        case "磁带周杰伦":

                            dragging.GetComponent<Image>().sprite = draggingSprite[2];

                            temporaryImage = 2;

                            break;

                        case "擎天柱":

                            dragging.GetComponent<Image>().sprite = draggingSprite[3];

                            temporaryImage = 3;

                            break;

                        case "PS":

                            dragging.GetComponent<Image>().sprite = draggingSprite[4];

                            temporaryImage = 4;

                            break;

                        case "精灵球":

                            dragging.GetComponent<Image>().sprite = draggingSprite[5];

                            temporaryImage = 5;

                            break;

                        case "磁带迈克杰克逊":

                            dragging.GetComponent<Image>().sprite = draggingSprite[6];

                            temporaryImage = 6;

                            break;

                    }

                }



                if (eventData.pointerEnter.tag == "OtherShowcase2")

                {

                    longPressBool = true;

                    longPressTime = 0.5f;

                    // An empty slot has no sprite: no drag starts, and .name is not read.
                    if (eventData.pointerEnter.GetComponent<Image>().sprite == null)

                    {

                        longPressBool = false;

                        return;

                    }



                    switch (eventData.pointerEnter.GetComponent<Image>().sprite.name)

                    {

                        case "小爸王":

                            dragging.GetComponent<Image>().sprite = draggingSprite[0];

                            temporaryImage = 0;

                            break;

                        case "龙珠":

                            dragging.GetComponent<Image>().sprite = draggingSprite[1];

                            temporaryImage = 1;

                            break;

                        case "磁带周杰伦":

                            dragging.GetComponent<Image>().sprite = draggingSprite[2];

                            temporaryImage = 2;

                            break;

                        case "擎天柱":

                            dragging.GetComponent<Image>().sprite = draggingSprite[3];

                            temporaryImage = 3;

                            break;

                        case "PS":

                            dragging.GetComponent<Image>().sprite = draggingSprite[4];

                            temporaryImage = 4;

                            break;

                        case "精灵球":

                            dragging.GetComponent<Image>().sprite = draggingSprite[5];

                            temporaryImage = 5;

                            break;

                        case "磁带迈克杰克逊":

                            dragging.GetComponent<Image>().sprite = draggingSprite[6];

                            temporaryImage = 6;

                            break;

                    }



                    // The pressed slot's object name ends in its number, as in "_3". The slot is
                    // hidden when the drag starts and emptied on drop, unless OnPointerUp clears
                    // these marks first.
                    string[] nameParts = eventData.pointerEnter.gameObject.name.Split('_');

                    pressedSlotNumber = int.Parse(nameParts[1]);

                    hidePressedSlot = true;

                    clearPressedSlot = true;

                }



            }

        }

        /// <summary>
        /// Runs only for a release on this panel's object; the end of a drag that has started is
        /// detected in Update with Input.GetMouseButtonUp instead.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)

        {

            // A tap released before the drag starts clears the slot's marks: only a drag empties it.
            if (longPressBool)
            {
                hidePressedSlot = false;
                clearPressedSlot = false;
            }
            longPressBool = false;

        }



        /// <summary>
        /// Set on a slot press; Update makes that slot transparent once, when the drag starts.
        /// </summary>
        bool hidePressedSlot;

        /// <summary>
        /// 1-based number of the pressed slot; it is read only while one of the two flags is set.
        /// </summary>
        int pressedSlotNumber;

        /// <summary>
        /// Set on a slot press; on drop, Update saves that slot as empty before BoothName runs.
        /// </summary>
        bool clearPressedSlot;

        public Image[] draggingImage;

        /// <summary>
        /// Set in OnPointerDown and read by BoothName for the drop.
        /// </summary>
        int temporaryImage;//记录临时图片的位置


        /// <summary>
        /// Maps the unlocked count to the furthest the strip may scroll left: 4 items give -276 and
        /// each further item adds -291, so 7 give -1149. Counts below 4 leave the limit unchanged.
        /// </summary>
        void Scope()
        {
            switch (scope)
            {
                case 4:
                    currentItems_Transform_x = -276;
                    break;
                case 5:
                    currentItems_Transform_x = -567;
                    break;
                case 6:
                    currentItems_Transform_x = -858;
                    break;
                case 7:
                    currentItems_Transform_x = -1149;
                    break;
            }
        }

        /// <summary>
        /// Each frame runs the long-press timer, the drag, the drop and the button scrolling, in
        /// that order.
        /// </summary>
        void Update()
        {
            if (longPressBool)
            {
                // Example: at 60 frames per second, a held press takes about 30 frames to reach
                // zero and start the drag.
                if (longPressTime > 0)
                {
                    longPressTime -= Time.deltaTime;
                }
                else
                {
                    if (hidePressedSlot)
                    {
                        draggingImage[pressedSlotNumber - 1].color = new Color(1, 1, 1, 0);
                        hidePressedSlot = false;
                    }
                    longPressBool = false;
                    // Horizontal scrolling is turned off during the drag so that moving the
                    // pointer does not also scroll the strip.
                    scrollRect.horizontal = false;
                    shakeBool = true;
                    dragging.SetActive(true);
                }
            }



            if (shakeBool)
            {

                // Keeps the drag image's current depth from the UI camera while moving it under
                // the pointer.
                Vector3 r = camera.WorldToScreenPoint(dragging.transform.position);

                dragging.GetComponent<RectTransform>().position = camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, r.z));

            }

            // A release of the left mouse button ends any drag, wherever the pointer is.
            if (Input.GetMouseButtonUp(0) && shakeBool)

            {

                if (clearPressedSlot)
                {
                    clearPressedSlot = false;
                    // The dragged item leaves its slot, saved and on the room's shelf; BoothName
                    // below puts it where it lands.
                    PlayerPrefs.SetInt(stDragging[pressedSlotNumber - 1], -1);
                    Dragging();
                }


                shakeBool = false;

                scrollRect.horizontal = true;



                dragging.SetActive(false);

                BoothName(ExhibitionStand.boothName);

            }



            // With 3 or fewer items nothing scrolls by button. The strip moves 150 units per
            // second, right toward 0 or left toward currentItems_Transform_x; the last step may
            // pass either bound by one frame's movement.
            if (scope > 3)

            {

                if (leftBool == true && currentItems_Transform_Value > currentItems_Transform_x)

                {

                    currentItems_Transform_Value -= Time.deltaTime * 150f;



                    // y is set to 0 on every step.
                    currentItems_Transform.anchoredPosition = new Vector2(currentItems_Transform_Value, 0);

                }



                if (rightBool == true && currentItems_Transform_Value < 0)

                {

                    currentItems_Transform_Value += Time.deltaTime * 150f;

                    currentItems_Transform.anchoredPosition = new Vector2(currentItems_Transform_Value, 0);

                }

            }

        }





        /// <summary>
        /// Starts button scrolling: turns off the ScrollRect so it does not fight the manual
        /// offset, and takes the strip's current x as the starting value.
        /// </summary>
        void OnButtonDown(GameObject go)

        {

            if (go == rightButton.gameObject)

            {

                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");

                scrollRect.horizontal = false;

                rightBool = true;

                currentItems_Transform_Value = currentItems_Transform.anchoredPosition.x;

            }

            if (go == leftButton.gameObject)

            {

                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");

                scrollRect.horizontal = false;

                leftBool = true;

                currentItems_Transform_Value = currentItems_Transform.anchoredPosition.x;

            }

        }



        /// <summary>
        /// Stops the matching direction and hands horizontal scrolling back to the ScrollRect.
        /// </summary>
        void OnButtonUP(GameObject go)

        {

            if (go == rightButton.gameObject)

            {

                scrollRect.horizontal = true;

                rightBool = false;

            }

            if (go == leftButton.gameObject)

            {

                scrollRect.horizontal = true;

                leftBool = false;

            }

        }




        /// <summary>
        /// Recounts unlocked items each time the panel opens. Scope runs after each increment, so
        /// the last call matches the final count.
        /// </summary>
        public override void Display()
        {
            base.Display();

            scope = 0;

            for (int i = 0; i < commodityName.Length; i++)
            {
                if (PlayerPrefs.GetString(commodityName[i]) == "1")
                {
                    commodityObject[i].SetActive(true);
                    scope++;
                    Scope();
                }
            }


            // Sends coquetrySound true on open; Close sends false.
            DispatchEvent(false);
            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(true));
            gameManager.SetActive(false);
        }

        /// <summary>
        /// Sends DispatchEvent(true), the opposite of the false sent in Display.
        /// </summary>
        public override void Hiding()
        {
            base.Hiding();

            DispatchEvent(true);
        }



        /// <summary>
        /// 点击右上侧“×”符号时的设置
        /// </summary>
        public void Close()
        {
            // 关闭界面
            CloseUIForm();

            UnitySingleton<AudioManager>.Instance.PlayEffectAudio("主页所有UI点击声");

            Singleton<EventManager>.Instance.DispatchEvent("coquetrySound", unitEvent.SetValue(false));

            gameManager.SetActive(true);
        }
    }
}
