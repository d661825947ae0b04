/*
 * Plays a top pull-to-refresh animation on a scroll view without sending anything. A mouse press
 * arms _name, pulling the content down stretches a spring, and pulling past 400 units arms a load.
 * Update then shows the loading and loaded indicators for about a second each, and resets so that
 * the next press can arm again.
 */
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;
namespace DemoProject
{
    public class RefreshUp : MonoBehaviour
    {
        //参考下拉框
        public GameObject _name;

        public GameObject extensionSpring;
        private RectTransform rectExtensionSpring;

        public GameObject loading;
        private bool loadingBool;
        /// <summary>
        /// Reset to 1 each time a load is armed; Update counts it down while the loading indicator
        /// is showing.
        /// </summary>
        private float loadingTime = 1;

        public GameObject loaded;
        private bool loadedBool;
        private float loadedTime = 1;

        public ScrollRect scrollRect;

        public RectTransform Content;

        // Use this for initialization
        private void Start()
        {
            //添加监听
            scrollRect.onValueChanged.AddListener(ScrollRectChange);

            #region 受控对象

            //下拉刷新的受控对象
            rectExtensionSpring = extensionSpring.transform as RectTransform;

            //滑动区域的受控对象

            Content = Content.transform as RectTransform;

            #endregion 受控对象

            #region 失活状态

            loading.SetActive(false);
            loaded.SetActive(false);
            _name.SetActive(false);
            extensionSpring.SetActive(false);

            #endregion 失活状态
        }

        // Update is called once per frame

        private void Update()
        {
            if (loading.activeInHierarchy)
            {
                if (loadingTime > 0)
                {
                    loadingTime -= Time.deltaTime;
                }
                else
                {
                    Debug.Log("阶段6");
                    loading.SetActive(false);
                    loaded.SetActive(true);
                    loadedTime = 1;
                }
            }

            // Ending the loaded phase also hides the marker and spring, which returns every part
            // to idle for the next press.
            if (loaded.activeInHierarchy)
            {
                if (loadedTime > 0)
                {
                    loadedTime -= Time.deltaTime;
                }
                else
                {
                    Debug.Log("阶段7");
                    loaded.SetActive(false);
                    _name.SetActive(false);
                    extensionSpring.SetActive(false);
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                // Idle means no marker, spring or indicator is showing; a press at any other time
                // is ignored.
                if (!loading.activeInHierarchy && !loaded.activeInHierarchy &&
                    !_name.activeInHierarchy && !extensionSpring.activeInHierarchy)
                {
                    _name.SetActive(true);
                    Debug.Log("阶段1");
                }
            }
        }

        private void ScrollRectChange(Vector2 position)
        {
            // A pull down of up to 400 units stretches the spring; an anchored y of 0 or more (the
            // list scrolled, not pulled) leaves it. Pulling further arms a load, which starts once
            // the content returns within 50 units.
            if (Content.anchoredPosition.y > -400)
            {
                // Without an armed marker, or while a load is showing, the event is ignored, and
                // the arming check below is skipped too.
                if (!_name.activeInHierarchy || loading.activeInHierarchy || loaded.activeInHierarchy)
                {
                    return;
                }
                else if (Content.anchoredPosition.y < 0)
                {
                    if (!extensionSpring.activeInHierarchy)
                    {
                        Debug.Log("阶段2");
                        extensionSpring.SetActive(true);
                    }
                    // Example: an anchored y of -150 gives a spring 1022 wide and 150 high,
                    // centred at -75.
                    rectExtensionSpring.sizeDelta = new Vector2(1022, -Content.anchoredPosition.y);
                    rectExtensionSpring.anchoredPosition = new Vector2(rectExtensionSpring.anchoredPosition.x, Content.anchoredPosition.y / 2);
                }
            }
            else
            {
                // The timer is reset only when no load is showing, so holding a deep pull does not
                // restart a running load.
                if (!loading.activeInHierarchy && !loaded.activeInHierarchy)
                {
                    loadingBool = true;
                    loadingTime = 1;
                    Debug.Log("阶段4");
                }
            }

            if (loadingBool)
            {
                // The armed load starts once the content is back within 50 units of rest.
                if (Content.anchoredPosition.y > -50)
                {
                    extensionSpring.SetActive(false);
                    loading.SetActive(true);
                    loadingBool = false;
                    Debug.Log("阶段5");
                }
            }
        }
    }
}
