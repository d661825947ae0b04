/*
 * Animation event handlers that forward to the StoryMorseCode in a parent: the failure-point event
 * opens the window in which any tap fails the game, and the end event hides this object and closes
 * that window.
 */
using UnityEngine;

namespace DemoProject
{
    public class S5MovieHint : MonoBehaviour
    {
        private StoryMorseCode _morseCode;
        private Animator animator;
        private int _hintCount;

        void Start()
        {
            _morseCode = transform.GetComponentInParent<StoryMorseCode>();
            animator = GetComponent<Animator>();
        }

        #region Animation callback

        public void OnFailurePointCallback()
        {
            _morseCode.AlterRoleState(true);
        }
        public void OnEndCallback()
        {
            gameObject.SetActive(false);
            _morseCode.AlterRoleState(false);
        }
        #endregion
    }
}
