/*
 * Loads UI form prefabs by name through a JSON table of name and Resources-path pairs, keeps one
 * instance per name, puts it under the canvas's Normal, Fixed or PopUp node by its form type, and
 * shows or hides it by its show mode. ShowUIForms and CloseUIForms both call InitCanvas first; on
 * its first run, InitCanvas reads the path table and finds or builds the canvas and its three
 * nodes. Normal and HideOther forms are tracked in a name-keyed dictionary of shown forms.
 * ReverseChange forms live in a stack: closing hides the top and redisplays the new top. A
 * HideOther form hides every form in both collections when shown and redisplays them all when
 * closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


// UIWindow命名空间
namespace BRARILIO
{
    /// <summary>
    /// UI窗体类型
    /// </summary>
    public enum UIFormType
    {
        /// <summary>
        /// 普通窗体
        /// </summary>
        Normal,
        /// <summary>
        /// 固定窗体
        /// </summary>
        Fixed,
        /// <summary>
        /// 弹出窗体
        /// </summary>
        PopUp,
    }

    /// <summary>
    /// UI窗体显示类型
    /// </summary>
    public enum UIFormShowMode
    {
        /// <summary>
        /// 普通显示
        /// </summary>
        Normal,
        /// <summary>
        /// 反向切换：执行这个窗体时，它就是显示状态，再次执行时，就是隐藏状态
        /// </summary>
        ReverseChange,
        /// <summary>
        /// 隐藏其他窗体
        /// </summary>
        HideOther,
    }

    /// <summary>
    /// UI窗体透明度类型
    /// </summary>
    public enum UIFormLucenyType
    {
        /// <summary>
        /// 完全透明：不能穿透
        /// </summary>
        Lucency,
        /// <summary>
        /// 半透明：不能穿透
        /// </summary>
        Translucence,
        /// <summary>
        /// 低透明度：不能穿透
        /// </summary>
        ImPenetrable,
        /// <summary>
        /// 可以穿透：没有透明效果
        /// </summary>
        Pentrate
    }

    /// <summary>
    /// 窗体配表的一项：窗体名（预设名）和 Resources 下的预设路径
    /// </summary>
    [Serializable]
    public class UIFormPathInfo
    {
        /// <summary>
        /// Key is the form name used for lookups in _dicFormsPaths, and Value is the path passed to
        /// Resources.Load; if a Key repeats, the later entry wins.
        /// </summary>
        public string Key;
        public string Value;
    }

    /// <summary>
    /// UI管理器：按窗体名从预设加载窗体（每个只加载一次），按窗体类型放到
    /// Canvas(Clone) 下的 Normal / Fixed / PopUp 节点，按显示方式显示和关闭。
    /// 反向切换（ReverseChange）的窗体放在栈里，关闭时弹出栈顶，下面的窗体重新显示。
    /// </summary>
    public class UIManager
    {
        // 窗体配表（Resources/UIFormsConfigInfo.json）
        private const string FormsConfigPath = "UIFormsConfigInfo";
        // 画布预设
        private const string CanvasPath = "Canvas";
        /// <summary>
        /// Unity appends "(Clone)" to instantiated objects, so this name matches a canvas made from
        /// the "Canvas" prefab and also the bare fallback object that InitCanvas creates with this
        /// name.
        /// </summary>
        private const string CanvasName = "Canvas(Clone)";
        /// <summary>
        /// These are child names searched directly under the canvas; a node that is missing is
        /// created empty.
        /// </summary>
        private const string NormalNode = "Normal";
        private const string FixedNode = "Fixed";
        private const string PopUpNode = "PopUp";

        /// <summary>
        /// Created lazily by GetInstance; the constructor does no Unity work, so canvas setup waits
        /// for the first Show or Close call.
        /// </summary>
        private static UIManager _instance;

        // 窗体名 -> 预设路径
        private Dictionary<string, string> _dicFormsPaths = new Dictionary<string, string>();
        // 已加载的所有窗体
        private Dictionary<string, BaseUIForm> _dicAllUIForms = new Dictionary<string, BaseUIForm>();
        // 当前显示的普通窗体（Normal、HideOther 显示方式）
        private Dictionary<string, BaseUIForm> _dicCurrentShowUIForms = new Dictionary<string, BaseUIForm>();
        // 反向切换窗体的栈
        private Stack<BaseUIForm> _staCurrentUIForms = new Stack<BaseUIForm>();

        /// <summary>
        /// A non-null value means InitCanvas has already run, so this field also serves as the
        /// init-once flag.
        /// </summary>
        private Transform _traCanvas;
        private Transform _traNormal;
        private Transform _traFixed;
        private Transform _traPopUp;

        public static UIManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new UIManager();
            }
            return _instance;
        }

        /// <summary>
        /// 显示窗体
        /// </summary>
        /// <param name="uiFormName">窗体名（预设名）</param>
        public void ShowUIForms(string uiFormName)
        {
            if (string.IsNullOrEmpty(uiFormName)) return;
            // The canvas must exist before loading, because LoadUIForm parents each clone under
            // _traNormal, _traFixed or _traPopUp.
            InitCanvas();

            // This is null when the name has no path, the prefab is missing, or the prefab has no
            // BaseUIForm; the error is logged there and nothing is shown.
            BaseUIForm baseUIForm = LoadFormsToAllUIFormsCache(uiFormName);
            if (baseUIForm == null) return;

            switch (baseUIForm.CurrentUIType.UIForms_ShowMode)
            {
                case UIFormShowMode.Normal:
                    LoadUIToCurrentCache(uiFormName, baseUIForm);
                    break;
                case UIFormShowMode.ReverseChange:
                    PushUIFormToStack(baseUIForm);
                    break;
                case UIFormShowMode.HideOther:
                    EnterUIFormsAndHideOther(uiFormName, baseUIForm);
                    break;
            }
        }

        /// <summary>
        /// 关闭窗体。反向切换的窗体：弹出栈顶（不论栈顶是哪个窗体）；没加载过或没显示的窗体：不处理
        /// </summary>
        public void CloseUIForms(string uiFormName)
        {
            if (string.IsNullOrEmpty(uiFormName)) return;
            InitCanvas();

            BaseUIForm baseUIForm;
            // Close only looks in the loaded cache and never loads, so a name that was never shown
            // is ignored.
            _dicAllUIForms.TryGetValue(uiFormName, out baseUIForm);
            if (baseUIForm == null) return;

            switch (baseUIForm.CurrentUIType.UIForms_ShowMode)
            {
                case UIFormShowMode.Normal:
                    ExitUIForms(uiFormName);
                    break;
                case UIFormShowMode.ReverseChange:
                    // Example: with stack A, B (B on top), closing A still hides B and redisplays
                    // A.
                    PopUIForms();
                    break;
                case UIFormShowMode.HideOther:
                    ExitUIFormsFromCacheAndShowOther(uiFormName);
                    break;
            }
        }

        #region 私有方法

        // 找到或创建画布及其 Normal / Fixed / PopUp 节点
        private void InitCanvas()
        {
            // The path table is read only on this first run, so later changes to the JSON are not
            // picked up.
            if (_traCanvas != null) return;

            LoadFormsPaths();

            // A canvas already in the scene with this name is reused; if the prefab is also
            // missing, the new object has only a Transform.
            GameObject goCanvas = GameObject.Find(CanvasName);
            if (goCanvas == null)
            {
                GameObject prefab = Resources.Load(CanvasPath) as GameObject;
                goCanvas = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject(CanvasName);
            }
            _traCanvas = goCanvas.transform;
            // These calls must come after _traCanvas is set, because GetOrCreateNode searches
            // under it.
            _traNormal = GetOrCreateNode(NormalNode);
            _traFixed = GetOrCreateNode(FixedNode);
            _traPopUp = GetOrCreateNode(PopUpNode);
        }

        private Transform GetOrCreateNode(string nodeName)
        {
            // Find with a plain name checks direct children only; a created node is attached with
            // worldPositionStays false, so it keeps default local values under the canvas.
            Transform node = _traCanvas.Find(nodeName);
            if (node == null)
            {
                node = new GameObject(nodeName).transform;
                node.SetParent(_traCanvas, false);
            }
            return node;
        }

        // 读窗体配表：窗体名 -> 预设路径
        private void LoadFormsPaths()
        {
            // Cleared so that a rerun does not mix old entries with new ones.
            _dicFormsPaths.Clear();
            UnityJsonConfig<UIFormPathInfo> config = UnityJsonHelper.LoadConfig<UnityJsonConfig<UIFormPathInfo>>(FormsConfigPath);
            // With no ConfigInfo list the table stays empty, so every later LoadUIForm logs an
            // error and returns null.
            if (config.ConfigInfo == null) return;
            foreach (UIFormPathInfo info in config.ConfigInfo)
            {
                // The indexer overwrites a repeated Key instead of throwing as Add would.
                _dicFormsPaths[info.Key] = info.Value;
            }
        }

        // 从缓存取窗体，没有就加载
        private BaseUIForm LoadFormsToAllUIFormsCache(string uiFormName)
        {
            BaseUIForm baseUIForm;
            _dicAllUIForms.TryGetValue(uiFormName, out baseUIForm);
            // A cached form is returned as the same instance every time; failed loads are not
            // cached, so they are retried on the next call.
            if (baseUIForm != null) return baseUIForm;

            return LoadUIForm(uiFormName);
        }

        // 实例化窗体预设，按窗体类型放到对应节点下，先隐藏
        private BaseUIForm LoadUIForm(string uiFormName)
        {
            string path;
            if (!_dicFormsPaths.TryGetValue(uiFormName, out path))
            {
                Debug.LogError("UIManager: no prefab path for UI form " + uiFormName);
                return null;
            }
            GameObject prefab = Resources.Load(path) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("UIManager: no prefab at Resources/" + path + " for UI form " + uiFormName);
                return null;
            }

            GameObject goClone = UnityEngine.Object.Instantiate(prefab);
            BaseUIForm baseUIForm = goClone.GetComponent<BaseUIForm>();
            if (baseUIForm == null)
            {
                Debug.LogError("UIManager: the prefab of UI form " + uiFormName + " has no BaseUIForm");
                // The clone is destroyed so a form without a BaseUIForm is never cached.
                UnityEngine.Object.Destroy(goClone);
                return null;
            }

            // 激活一次，保证窗体的 Awake 已执行（窗体在 Awake 里设定类型并注册消息）
            goClone.SetActive(true);
            baseUIForm.UIFormName = uiFormName;

            // The parent is chosen only after activation, once CurrentUIType is set; SetParent
            // with false keeps the prefab's local transform, and a type outside the three cases
            // leaves the clone at the scene root.
            switch (baseUIForm.CurrentUIType.UIForms_Type)
            {
                case UIFormType.Normal:
                    goClone.transform.SetParent(_traNormal, false);
                    break;
                case UIFormType.Fixed:
                    goClone.transform.SetParent(_traFixed, false);
                    break;
                case UIFormType.PopUp:
                    goClone.transform.SetParent(_traPopUp, false);
                    break;
            }

            // Forms start hidden; only Display makes them visible.
            goClone.SetActive(false);
            // The name cannot already be present, since LoadFormsToAllUIFormsCache checked the
            // cache first.
            _dicAllUIForms.Add(uiFormName, baseUIForm);
            return baseUIForm;
        }

        // 普通显示：加入当前显示的窗体
        private void LoadUIToCurrentCache(string uiFormName, BaseUIForm baseUIForm)
        {
            // A normal form that is already shown is not displayed again.
            if (_dicCurrentShowUIForms.ContainsKey(uiFormName)) return;

            _dicCurrentShowUIForms.Add(uiFormName, baseUIForm);
            baseUIForm.Display();
        }

        // 反向切换：压栈显示，原栈顶保持显示
        private void PushUIFormToStack(BaseUIForm baseUIForm)
        {
            // Showing the form that is already on top only calls Display again, without pushing a
            // duplicate.
            if (_staCurrentUIForms.Count > 0 && _staCurrentUIForms.Peek() == baseUIForm)
            {
                // 已在栈顶：再显示一次
                baseUIForm.Display();
                return;
            }

            if (_staCurrentUIForms.Contains(baseUIForm))
            {
                // 已在栈里下层：移到栈顶
                List<BaseUIForm> forms = new List<BaseUIForm>(_staCurrentUIForms);
                forms.Remove(baseUIForm);
                forms.Reverse();
                _staCurrentUIForms.Clear();
                foreach (BaseUIForm form in forms)
                {
                    _staCurrentUIForms.Push(form);
                }
            }

            _staCurrentUIForms.Push(baseUIForm);
            baseUIForm.Display();
        }

        // 隐藏其他：当前显示的普通窗体和栈里的窗体都隐藏
        private void EnterUIFormsAndHideOther(string uiFormName, BaseUIForm baseUIForm)
        {
            // Already shown: return without hiding the others again.
            if (_dicCurrentShowUIForms.ContainsKey(uiFormName)) return;

            // The loops run over snapshots. Hidden forms stay in the dictionary and the stack, so
            // closing this form can redisplay them.
            foreach (BaseUIForm form in new List<BaseUIForm>(_dicCurrentShowUIForms.Values))
            {
                form.Hiding();
            }
            foreach (BaseUIForm form in _staCurrentUIForms.ToArray())
            {
                form.Hiding();
            }

            // The HideOther form joins the same dictionary, so a later HideOther form hides it as
            // well.
            _dicCurrentShowUIForms.Add(uiFormName, baseUIForm);
            baseUIForm.Display();
        }

        // 关闭普通窗体
        private void ExitUIForms(string uiFormName)
        {
            BaseUIForm baseUIForm;
            // A form that was never shown or is already closed is not in the set, so nothing
            // happens.
            if (!_dicCurrentShowUIForms.TryGetValue(uiFormName, out baseUIForm)) return;

            _dicCurrentShowUIForms.Remove(uiFormName);
            baseUIForm.Hiding();
        }

        // 弹出栈顶窗体并隐藏，新的栈顶重新显示
        private void PopUIForms()
        {
            // An empty stack makes close do nothing.
            if (_staCurrentUIForms.Count == 0) return;

            BaseUIForm topUIForm = _staCurrentUIForms.Pop();
            topUIForm.Hiding();
            if (_staCurrentUIForms.Count > 0)
            {
                // Only the new top is redisplayed; entries below it are left as they are.
                _staCurrentUIForms.Peek().Redisplay();
            }
        }

        // 关闭隐藏其他的窗体，重新显示其他窗体
        private void ExitUIFormsFromCacheAndShowOther(string uiFormName)
        {
            BaseUIForm baseUIForm;
            if (!_dicCurrentShowUIForms.TryGetValue(uiFormName, out baseUIForm)) return;

            // Removed before the loops, so this form is not redisplayed with the others.
            _dicCurrentShowUIForms.Remove(uiFormName);
            baseUIForm.Hiding();

            foreach (BaseUIForm form in new List<BaseUIForm>(_dicCurrentShowUIForms.Values))
            {
                form.Redisplay();
            }
            // Every stack entry is redisplayed here, not only the top.
            foreach (BaseUIForm form in _staCurrentUIForms.ToArray())
            {
                form.Redisplay();
            }
        }

        #endregion
    }
}
