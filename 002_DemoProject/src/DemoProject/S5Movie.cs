/*
 * Plays a scripted dialog scene. StoryContent types out each sentence through a callback into
 * S5Diolog, and it calls DialogFinish when a sentence ends. Button presses only set IsNext or
 * IsQuick on the dialog, and Update acts on those flags on a later frame, so the dialog never
 * advances inside a click handler. Messages drive the branches: "StoryChoose" blocks Next while a
 * choice is open, and "s5movie" delivers two choices in turn. The second choice can wait on the
 * "morsecode" result that StoryMorseCode sends. Once the story reports it is finished, the next
 * Next closes the scene and sends "StoryShow".
 */
using System.Collections.Generic;
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public class S5Movie : MonoBehaviour
    {
        private string[] _content;

        private StoryContent _storyContent;
        private S5Diolog _s5Diolog;
        private bool _isTitle;
        private bool _isFinish;

        /// <summary>
        /// Holds one StoryObj per event key, the first token of an event, so events that name the
        /// same key act on one shared object.
        /// </summary>
        private Dictionary<string, StoryObj> _storyObjs = new Dictionary<string, StoryObj>();
        /// <summary>
        /// True while a choice is open; Next does nothing then.
        /// </summary>
        private bool _isChoose;
        private Transform _node;
        private GameObject _titleText;

        private void Awake()
        {
            _node = transform.Find("Node");
            _s5Diolog = new S5Diolog(_node);
            // Next and Quick are passed as the click handlers; both only raise flags that Update
            // consumes.
            _s5Diolog.InitDialogButton(Next, Quick);

            LoadStory("S5Movie/movie");
            StoryHelper.ReceiveMessage("StoryChoose", ChooseEnable);
            StoryHelper.ReceiveMessage("s5movie", Choose1);
        }

        private void ChooseEnable(KeyValuesUpdate keyValues)
        {
            // The value must be a bool or the cast throws. False followed by Next resumes the
            // story after a choice, while true makes that Next call return at once.
            _isChoose = (bool)keyValues.Values;

            Next();
        }

        private void LoadStory(string storyName)
        {
            if (_storyContent == null)
            {
                // Created only once. The typing callback prefixes each text update with the
                // current role name, and DialogFinish runs when a sentence completes.
                _storyContent = new StoryContent((string str) =>
                {
                    _s5Diolog.AddDialogWord = _storyContent.GetStoryFormat().name + str;
                }, DialogFinish);
            }

            List<StoryFormat> storyFormats = StoryHelper.LoadStory(storyName);
            // The first loaded entry is dropped; an empty list would throw here.
            storyFormats.RemoveAt(0);

            _storyContent.Init(storyFormats);
            // Queues the first sentence, which NextFunction shows on a following Update.
            Next();
        }

        private void Quick()
        {
            // A second Quick before Update consumes the first is ignored.
            if (_s5Diolog.IsQuick) { return; }
            _s5Diolog.IsQuickRaycastTarget = false;
            _s5Diolog.IsQuick = true;
        }

        public void Next()
        {
            // A Next that is still pending is kept once, and the repeat only logs a warning.
            if (_s5Diolog.IsNext)
            {
                Debug.LogWarning("重复按下Next按钮");
                return;
            }

            // During a choice the press is dropped and nothing is queued.
            if (_isChoose) { return; }
            // The Next button stays disabled until DialogFinish or the title branch turns it back
            // on.
            _s5Diolog.IsNextRaycastTarget = false;
            _s5Diolog.IsNext = true;
        }

        private void QuickFunction()
        {
            _storyContent.Quick();
        }

        private void NextFunction()
        {
            // The text is cleared before any branch, so a skipped or closing step leaves the box
            // empty.
            _s5Diolog.AddDialogWord = string.Empty;
            if (!_isFinish)
            {
                StoryFormat format = _storyContent.GetStoryFormat();
                // An entry without a role name shows no sentence: only its begin events run, the
                // index moves on, and the Next button stays disabled from Next.
                if (IsRoleNull(format))
                {
                    Parse(_storyContent.GetStoryFormat().beginEvts);
                    _storyContent.UpdateSentenceIndex();
                    return;
                }
                // For a named entry the sentence starts typing, its begin events run, and Quick
                // becomes clickable.
                _storyContent.UpdateSentence();
                Parse(_storyContent.GetStoryFormat().beginEvts);
                _storyContent.IsBegin = true;
                _s5Diolog.IsQuickRaycastTarget = true;
            }
            else
            {
                // Finished story: unless _isTitle is set, the scene object is destroyed, the
                // "StoryChoose" listener is removed and "StoryShow" is sent. With _isTitle set,
                // Next is re-enabled and the flag is cleared.
                ResetDiolog();
                _storyContent.IsBegin = false;

                if (!_isTitle)
                {
                    _isFinish = false;
                    Destroy(gameObject);

                    StoryHelper.RemoveMsgListener("StoryChoose", ChooseEnable);
                    StoryHelper.SendMessage("StoryShow", string.Empty);
                }
                else
                {
                    _s5Diolog.IsNextRaycastTarget = true;
                    _isTitle = false;
                }
            }
        }

        private void DialogFinish()
        {
            // Finish events run against the sentence just shown, before the index advances and
            // _isFinish is refreshed, so after the last sentence the following NextFunction takes
            // the closing branch.
            Parse(_storyContent.GetStoryFormat().finishEvts);
            _storyContent.ResetParam();
            _storyContent.UpdateSentenceIndex();
            IsStoryFinish();
            _storyContent.IsBegin = false;
            _s5Diolog.IsQuickRaycastTarget = false;
            _s5Diolog.IsNextRaycastTarget = true;
        }

        private void Update()
        {
            // Quick takes priority; if both flags are set, Next waits for a later frame.
            if (_s5Diolog.IsQuick)
            {
                QuickFunction();
                _s5Diolog.IsQuick = false ;
            }
            else if (_s5Diolog.IsNext)
            {
                NextFunction();
                _s5Diolog.IsNext = false;
            }

            // After the last sentence StoryContent no longer updates.
            if (_isFinish) { return; }

            _storyContent.Update();
        }

        public string GetRoleName()
        {
            return _storyContent.GetStoryFormat().name;
        }

        private bool IsStoryFinish()
        {
            _isFinish = _storyContent.IsFinish();
            return _isFinish;
        }

        private bool IsRoleNull(StoryFormat format)
        {
            if (string.IsNullOrEmpty(format.name)) { return true; }
            return false;
        }

        public void ResetDiolog()
        {
            _s5Diolog.IsQuickRaycastTarget = false;
            _s5Diolog.IsNextRaycastTarget = false;
            _s5Diolog.AddDialogWord = string.Empty;
        }

        private void Parse(string[] evts)
        {
            // A null event list is allowed and does nothing.
            if (evts == null) { return; }

            List<ParseStoryEvtFormat> format = ParseStoryEvt.Parse(evts);
            foreach (var storyfoemat in format)
            {
                // TryGetValue leaves value null for an unknown key, so the first event with a key
                // creates the object and caches it.
                _storyObjs.TryGetValue(storyfoemat.evtStr[0], out var value);
                if (value == null)
                {
                    value = new StoryObj();
                    _storyObjs.Add(storyfoemat.evtStr[0], value);
                }

                storyfoemat.storyObj = value;
                storyfoemat.parent = _node;

                StoryHelper.Prase(storyfoemat);
            }

        }

        private void Choose1(KeyValuesUpdate keyValues)
        {
            // Only the number is read. A 1 lets the story continue as is, while 0 and 2 step it
            // with UpdateLastSentenceIndex and UpdateSentence before Next.
            ChooseContent content = (ChooseContent)keyValues.Values;

            switch (content.number)
            {
                case 1:

                    break;
                case 0:
                case 2:
                    _storyContent.UpdateLastSentenceIndex();
                    _storyContent.UpdateSentence();
                    break;
                default:
                    break;
            }

            Next();

            // The listener is swapped, so the next "s5movie" message reaches Choose2.
            StoryHelper.RemoveMsgListener("s5movie", Choose1);
            StoryHelper.ReceiveMessage("s5movie", Choose2);
        }

        private void Choose2(KeyValuesUpdate keyValues)
        {
            ChooseContent content = (ChooseContent)keyValues.Values;

            switch (content.number)
            {
                // A 0 waits for the Morse code game's result, while 1 and 2 step the story as in
                // Choose1.
                case 0:
                    StoryHelper.ReceiveMessage("morsecode", MorseCodeResult);
                    break;
                case 1:
                case 2:
                    _storyContent.UpdateLastSentenceIndex();
                    _storyContent.UpdateSentence();
                    break;
                default:
                    break;
            }

            Next();
            // No handler replaces Choose2, so later "s5movie" messages are not handled here.
            StoryHelper.RemoveMsgListener("s5movie", Choose2);
        }

        private void MorseCodeResult(KeyValuesUpdate keyValues)
        {
            // This receives the success flag that StoryMorseCode sends on "morsecode" as it
            // closes. It is stored in StoryProcessData under this story name before the sentence
            // count changes.
            bool result = (bool)keyValues.Values;
            StoryDataComponent dataComponent = new StoryDataComponent()
            {
                storyName = "因为长得好所以当主角对话2",
                result = result
            };
            GameData.GetData<StoryProcessData>().AddStoryData(dataComponent);

            // Success shortens the remaining sentence count by 9. Failure moves the index by 4,
            // shows that sentence and shortens the count by 1.
            if (result)
            {
                _storyContent.AlterSentenceSum(-9);
            }
            else
            {
                _storyContent.UpdateSentenceIndex(4);
                _storyContent.UpdateSentence();
                _storyContent.AlterSentenceSum(-1);
            }

            Next();
            // Removed so that a later game result is not handled twice.
            StoryHelper.RemoveMsgListener("morsecode", MorseCodeResult);
        }
    }

}
