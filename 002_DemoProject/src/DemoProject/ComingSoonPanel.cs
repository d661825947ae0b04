/*
 * Pop-up shown in place of the story once the last chapter is read; its only action is closing
 * itself by name.
 */
using BRARILIO;

namespace DemoProject
{
    /// <summary>
    /// 敬请期待：最后一章读完后再看剧情时，StoryWindow 关闭自己并打开它。
    /// </summary>
    public class ComingSoonPanel : BaseUIForm
    {
        void Awake()
        {
            // PopUp with ReverseChange, the same settings as the other pop-ups in this project.
            CurrentUIType.UIForms_Type = UIFormType.PopUp;
            CurrentUIType.UIForms_ShowMode = UIFormShowMode.ReverseChange;
            CurrentUIType.UIForm_LucencyType = UIFormLucenyType.Lucency;
        }

        //关闭按钮
        public void Close()
        {
            CloseUIForm();
        }
    }
}
