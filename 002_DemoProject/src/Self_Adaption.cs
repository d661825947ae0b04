using UnityEngine;
using UnityEngine.UI;
using DemoProject;

/// <summary>
/// 自适应数据&屏幕适配，此处需配合BG_Hold使用
/// initorthoSize：正交相机初始正交化大小
/// initWidth：初始屏幕宽度
/// initHeight：初始屏幕高度
/// </summary>
public class Self_Adaption : MonoBehaviour
{
    //正交相机初始正交化大小
    public float initorthoSize;
    //初始屏幕宽度(借助Canvas Scaler)
    public float initWidth;
    //初始屏幕高度(借助Canvas Scaler)
    public float initHeight;

    private float factOrthoSize;
    //真实屏幕宽度
    private float factWidth;
    //真实屏幕高度
    private float factHeight;   

    private GameObject gameObject;   
    private Camera camera;

    private void Awake()
    {
        // The transform scale is stretched from the design size to the real screen. For example,
        // initWidth 750 on a 1125-pixel-wide screen gives an x scale of 1.5. The camera's
        // orthographic size is half the screen height at 100 pixels per unit, so a height of 2436
        // gives 12.18.
        factWidth = Screen.width;
        factHeight = Screen.height;
        // Requires a GameObject named "Main Camera" that carries a Camera.
        camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        //屏幕宽高比
        float factAspect = factWidth / factHeight;
        //正交相机大小按照原画宽高比给定的正交相机矩形 适配在true屏幕下，对正交相机初始化大小的倍率
        factOrthoSize = initorthoSize * (initWidth / initHeight) / factAspect;
        //与Canvas Scaler冲突，需要设置canvas 距离相机900米
        camera.orthographicSize = factHeight / 2 / 100;
        //缩放面板
        transform.localScale = new Vector3(1 / initWidth * factWidth, 1 / initHeight * factHeight, 1);
        // A static flag on StartProject; when set, the panel moves to world y = -2.16.
        if (StartProject.iPhoneX)
        {
            transform.position = new Vector3(0, -2.16f, 0);
        }
    }

    private void Update()
    {
    }
}
