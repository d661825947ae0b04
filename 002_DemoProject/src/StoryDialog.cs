/*
 * Dialog box for StoryWindow. The constructor finds StoryStage/DialogBox, its Next and Quick
 * images and buttons, the text and the box image, and caches the initial box scale and text color.
 * Each setter then changes one aspect, and the animator is driven through its "state" integer.
 * Both buttons start non-clickable.
 */
using DemoProject;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 剧情对话
/// </summary>
public class StoryDialog : BaseDiolog
{
    private StoryWindow _window;

    private Transform _dialogBox;
    private Animator _dialogAnimation;

    private GameObject _dialogObj;

    private Transform _dialogTransform;
    private Image _diologImage;

    private Vector3 _dialogScale;
    private Color _dialogColor;

    /// <summary>
    /// 对话框状态
    /// </summary>
    public int DialogBoxState => _dialogAnimation.GetInteger("state");

    /// <summary>
    /// 播放动画
    /// </summary>
    public int PlayDiologBox
    {
        set
        {
            // State 2 also clears the text before the animator switches.
            if (value == 2)
            {
                AddDialogWord = string.Empty;
            }
            _dialogAnimation.SetInteger("state", value);
        }
    }
    /// <summary>
    /// 修改对话框缩放
    /// </summary>
    public float AlterDiologBoxScale
    {
        set
        {
            // Only x changes; y and z keep their values from construction.
            _dialogScale.x = value;
            _dialogTransform.localScale = _dialogScale;
        }
    }
    /// <summary>
    /// 文本颜色
    /// </summary>
    public Color AlterWordColor
    {
        set
        {
            dialogText.color = value;
        }
    }
    /// <summary>
    /// 文本透明度
    /// </summary>
    public float AlterWordA
    {
        set
        {
            // Uses the color cached at construction, so the RGB returns to the original. For
            // example, after AlterWordColor sets red, AlterWordA at 0.5 gives the original color
            // at half alpha.
            _dialogColor.a = value;
            dialogText.color = _dialogColor;
        }
    }
    /// <summary>
    /// 对话框颜色
    /// </summary>
    public Color AlterDialogColor
    {
        set
        {
            _diologImage.color = value;
        }
    }

    /// <summary>
    /// 对话框状态
    /// </summary>
    public bool IsDialogBoxActive
    {
        get
        {
            return _dialogObj.activeSelf;
        }

        set
        {
            _dialogObj.SetActive(value);
        }
    }

    public StoryDialog(StoryWindow window)
    {  
        _window = window;

        _dialogBox = _window.transform.Find("StoryStage").Find("DialogBox");
        _dialogAnimation = _dialogBox.GetComponent<Animator>();

        next = _dialogBox.Find("Next").GetComponent<Image>();
        quick = _dialogBox.Find("Quick").GetComponent<Image>();

        nextButton = next.GetComponent<Button>();
        quickButton = quick.GetComponent<Button>();

        _dialogObj = _dialogBox.Find("Dialog").gameObject;
        dialogText = _dialogObj.transform.Find("text").GetComponent<Text>();

        _dialogTransform = _dialogObj.transform.Find("dialog");

        _dialogScale = _dialogTransform.localScale;
        _diologImage = _dialogTransform.GetComponent<Image>();

        _dialogColor = dialogText.color;

        IsQuickRaycastTarget = false;
        IsNextRaycastTarget = false;
    }
}
