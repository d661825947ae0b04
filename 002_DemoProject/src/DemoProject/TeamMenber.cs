/*
 * Drives one team member in a popup. Each Play call shows the next line from a text resource named
 * after this GameObject. The first call after a reset starts the DragonBones armature animations
 * and opens the dialog box. Play first asks the parent TeamWindow to close the other members'
 * dialogs. DBReset stops the animations but keeps the dialog position, while ResetSelf rewinds
 * everything.
 */
using UnityEngine;
using UnityEngine.UI;
using DragonBones;

namespace DemoProject
{
    public class TeamMenber : MonoBehaviour
    {
        private TeamWindow _window;
        private string[] _diologContent;
        private int _diologIndex;
        private bool _isDBPlay;
        public bool isLetter;
        private GameObject _diologBox;
        private Animator _diologAnimator;
        private Text _diologText;
        private UnityArmatureComponent _menber;
        private GameObject jobObj;
        private UnityArmatureComponent _jobButtom;

        public bool IsDiologActive
        {
            get { return _diologBox.activeSelf; }
            set { _diologBox.SetActive(value); }
        }

        public int PlayDiologAnimator
        {
            get { return _diologAnimator.GetInteger("state"); }
            set { _diologAnimator.SetInteger("state", value); }
        }

        private void Awake()
        {
            _window = transform.parent.GetComponent<TeamWindow>();
            // The lines come from Resources at "TeamFile/" plus the GameObject name, one per '\n'.
            // Split always returns at least one element, so later indexing of the last line cannot
            // go out of range.
            _diologContent = ((TextAsset)Resources.LoadAsync("TeamFile/" + name).asset).text.Split('\n');

            _diologBox = transform.Find("diolog").gameObject;
            _diologAnimator = _diologBox.GetComponent<Animator>();
            _diologText = _diologBox.transform.Find("Text").GetComponent<Text>();

            // The armature must sit on child 0, and the job button's armature on child 0 of the
            // "job" child.
            _menber = transform.GetChild(0).GetComponent<UnityArmatureComponent>();

            jobObj = transform.Find("job").gameObject;
            _jobButtom = jobObj.transform.GetChild(0).GetComponent<UnityArmatureComponent>();
        }

        public void Play()
        {
            _window.PlayDiolog(this);

            // This guard starts the animations and opens the dialog only once, until DBReset or
            // ResetSelf clears it.
            if (!_isDBPlay)
            {
                _isDBPlay = true;
                _menber.animation.Play("Supreme", -1);
                jobObj.SetActive(true);
                _jobButtom.animation.Play("Sprite", 1);
                IsDiologActive = true;
                PlayDiologAnimator = 2;
            }

            if (_diologIndex < _diologContent.Length)
            {
                _diologText.text = _diologContent[_diologIndex];
                _diologIndex++;
            }
            else if (isLetter)
            {
                _window.letterObj.SetActive(true);
            }
            else
            {
                _diologText.text = _diologContent[_diologContent.Length - 1];
            }
        }

        /// <summary>
        /// The dialog index is kept, so the next Play resumes at the following line.
        /// </summary>
        public void DBReset()
        {
            _menber.animation.Reset();
            _isDBPlay = false;
            jobObj.SetActive(false);
        }

        public void ResetSelf()
        {
            jobObj.SetActive(false);
            _diologIndex = 0;
            _diologText.text = string.Empty;
            IsDiologActive = false;
            _isDBPlay = false;
            // The animation jumps to frame 0 of "Supreme" before Reset is called.
            _menber.animation.GotoAndPlayByFrame("Supreme", 0, 1);
            _menber.animation.Reset();
        }
    }
}
