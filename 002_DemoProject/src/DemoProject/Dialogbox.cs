/*
 * Starts the dialog animation on the story window and, shortly after, resets its play flag and may
 * enable quick-skip raycasting.
 */
using UnityEngine;

namespace DemoProject
{
    public class Dialogbox : MonoBehaviour
    {
        public StoryWindow storyWindow;
        public void DialogBegin()
        {
            storyWindow.DialogAnimationCb();
            // Invoke finds the method by its string name, so renaming ButtonEnabled silently
            // breaks this delayed call.
            Invoke("ButtonEnabled", 0.03f);
        }

        public void ButtonEnabled()
        {
            storyWindow.Diolog.PlayDiologBox = 0;

            if (storyWindow.IsBegin && storyWindow.Diolog.IsNextRaycastTarget == false)
            {
                storyWindow.Diolog.IsQuickRaycastTarget = true;
            }
        }

        private void InvokeButton()
        {
            Debug.Log("对话框延迟执行");
        }
    }
}
