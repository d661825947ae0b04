/*
 * Crime-scene pop-up whose only behaviour is its PopUp settings and a close button.
 */
using BRARILIO;

namespace DemoProject
{
    /// <summary>
    /// 案发现场的界面：StageEntrancePanel 撕开封条后打开它。
    /// </summary>
    public class StageUIPanel : BaseUIForm
    {
        void Awake()
        {
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }

        //关闭按钮
        public void Close()
        {
            // Closes by the name UIManager recorded when the form was loaded.
            CloseUIForm();
        }
    }
}
