/*
 * Slides two shop showcase panels sideways in response to a horizontal drag. Update records a
 * press and its drag. Once the drag passes 5% of the screen width, toAddFingerAction sets one pair
 * of movement flags. Each later frame moves the flagged panels' anchored x toward their bounds, 0
 * or ±1080, at 2500 units per second. A new swipe is ignored until all four flags have cleared.
 */
using UnityEngine;
using UnityEngine.UI;
public class GameStoreControl : MonoBehaviour
{

    /// <summary>
    /// Start sets this from the screen width: at 1080 px wide the threshold is 54 px.
    /// </summary>
    private float fingerActionSensitivity;//划动敏感度
    private float fingerBeginX;
    private float fingerBeginY;
    private float fingerCurrentX;
    private float fingerCurrentY;
    private float fingerSegmentX;
    private float fingerSegmentY;
    private int fingerTouchState;
    private int FINGER_STATE_NULL = 0;//空状态
    private int FINGER_STATE_TOUCH = 1;//接触状态
    private int FINGER_STATE_ADD = 2;//执行状态


    public RectTransform rectShowcase_1;
    public RectTransform rectShowcase_2;
    private bool showcase_1_Bool_C;//表示 rectShowcase_1（左边）向右移动，用于判断
    private bool showcase_1_Bool_J;//表示 rectShowcase_1（左边）向左移动，用于判断
    private bool showcase_2_Bool_C;//表示 rectShowcase_2（右边）向右移动，用于判断
    private bool showcase_2_Bool_J;//表示 rectShowcase_2（右边）向左移动，用于判断
    /// <summary>
    /// Kept here rather than read back each frame; the animation writes it with y forced to 0.
    /// </summary>
    private float _showcaseValue_1;//rectShowcase_1（左边）的坐标
    private float _showcaseValue_2;//rectShowcase_2（右边）的坐标

    void Start()
    {
        fingerActionSensitivity = Screen.width * 0.05f;

        fingerBeginX = 0;
        fingerBeginY = 0;
        fingerCurrentX = 0;
        fingerCurrentY = 0;
        fingerSegmentX = 0;
        fingerSegmentY = 0;
        fingerTouchState = FINGER_STATE_NULL;

        rectShowcase_1 = rectShowcase_1.transform as RectTransform;
        rectShowcase_2 = rectShowcase_2.transform as RectTransform;
        _showcaseValue_1 = rectShowcase_1.anchoredPosition.x;
        _showcaseValue_2 = rectShowcase_2.anchoredPosition.x;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Mouse0) && fingerTouchState == FINGER_STATE_NULL)
        {
            //这里做逻辑判断是因为ugui不会阻止事件的传递

            fingerTouchState = FINGER_STATE_TOUCH;


            fingerBeginX = Input.mousePosition.x;
            fingerBeginY = Input.mousePosition.y;
        }
        if (fingerTouchState == FINGER_STATE_TOUCH)
        {
            fingerCurrentX = Input.mousePosition.x;
            fingerCurrentY = Input.mousePosition.y;

            fingerSegmentX = fingerCurrentX - fingerBeginX;
            fingerSegmentY = fingerCurrentY - fingerBeginY;
        }

        if (fingerTouchState == FINGER_STATE_TOUCH)
        {
            float distanceSquared = fingerSegmentX * fingerSegmentX + fingerSegmentY * fingerSegmentY;
            if (distanceSquared > fingerActionSensitivity * fingerActionSensitivity)
            {
                // Runs once per press because it moves the state to ADD; the release below resets
                // it.
                toAddFingerAction();//判断外观框移动方向，并移动
            }
        }

        if (Input.GetKeyUp(KeyCode.Mouse0))
        {
            fingerTouchState = FINGER_STATE_NULL;
        }



        // 每次反转图片的移动，*50是速度， *50 是移动距离
        if (showcase_1_Bool_C)
        {
            // At 60 fps one frame moves about 41.7 units, so a full 1080 slide takes about 26
            // frames. The last step is clamped to the bound, and the flag clears on the following
            // frame.
            if (_showcaseValue_1 > -1080)
            {
                _showcaseValue_1 -= Time.deltaTime * 50 * 50;
                if (_showcaseValue_1 < -1080)
                {
                    _showcaseValue_1 = -1080;
                }
            }
            else
            {
                showcase_1_Bool_C = false;
            }
            rectShowcase_1.anchoredPosition = new Vector2(_showcaseValue_1, 0);
        }

        if (showcase_1_Bool_J)
        {
            if (_showcaseValue_1 < 0)
            {
                _showcaseValue_1 += Time.deltaTime * 50 * 50;
                if (_showcaseValue_1 > 0)
                {
                    _showcaseValue_1 = 0;
                }
            }
            else
            {
                showcase_1_Bool_J = false;
            }

            rectShowcase_1.anchoredPosition = new Vector2(_showcaseValue_1, 0);
        }
        if (showcase_2_Bool_C)
        {
            if (_showcaseValue_2 < 1080)
            {
                _showcaseValue_2 += Time.deltaTime * 50 * 50;
                if (_showcaseValue_2 > 1080)
                {
                    _showcaseValue_2 = 1080;
                }
            }
            else
            {
                showcase_2_Bool_C = false;
            }

            rectShowcase_2.anchoredPosition = new Vector2(_showcaseValue_2, 0);
        }

        if (showcase_2_Bool_J)
        {
            if (_showcaseValue_2 > 0)
            {
                _showcaseValue_2 -= Time.deltaTime * 50 * 50;
                if (_showcaseValue_2 < 0)
                {
                    _showcaseValue_2 = 0;
                }
            }
            else
            {
                showcase_2_Bool_J = false;
            }

            rectShowcase_2.anchoredPosition = new Vector2(_showcaseValue_2, 0);
        }
    }

    /// <summary>
    /// Keeps only the larger axis. On a tie the horizontal part is zeroed, so an exact diagonal
    /// does nothing.
    /// </summary>
    private void toAddFingerAction()
    {
        fingerTouchState = FINGER_STATE_ADD;



        if (Mathf.Abs(fingerSegmentX) > Mathf.Abs(fingerSegmentY))
        {
            fingerSegmentY = 0;
        }
        else
        {
            fingerSegmentX = 0;
        }

        if (fingerSegmentX != 0 && fingerSegmentY == 0)
        {
            // Any slide still running blocks the swipe, so the two panels always move as a pair.
            if (showcase_1_Bool_J || showcase_1_Bool_C || showcase_2_Bool_J || showcase_2_Bool_C)
            {
                return;
            }
            else
            {
                // Rightward: panel 1 returns toward 0 while panel 2 leaves toward +1080. Leftward
                // does the reverse, sending panel 1 to -1080 and panel 2 to 0.
                if (fingerSegmentX > 0)//向右翻
                {
                    showcase_1_Bool_J = true;
                    showcase_2_Bool_C = true;
                    Debug.Log("right");
                }
                else//向左翻
                {
                    showcase_1_Bool_C = true;
                    showcase_2_Bool_J = true;
                    Debug.Log("left");
                }
            }
        }
    }
}
