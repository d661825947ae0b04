/*
 * Runs the story scene's visual layer: two background DragonBones armatures, one armature per
 * role, a play/pause button, and fades of the roles and dialog between the story and a CG view.
 * StoryWindow builds it, calls InitStage once, then drives it every frame through Update and
 * through role, letter and background calls. Frame events from the armatures come back into
 * AnimationEvent, which advances the window, runs queued role events or closes the story, so
 * armature timelines pace the dialog. Fades are flags shared by the button handler, IsPaperEnabled
 * and Update, and they read the colour of the first role on stage.
 */
using DragonBones;
using System;
using System.Collections.Generic;
using BRARILIO;
using UnityEngine;
using UnityEngine.UI;

namespace DemoProject
{
    public sealed class StoryStage
    {
        /// <summary>
        /// Child "StoryStage" of the window; role armatures are parented here, and
        /// StoryWindow.Parse uses it as the parent for story objects.
        /// </summary>
        public UnityEngine.Transform StageTransform { get; private set; }
        public UnityArmatureComponent Bg { get { return _bg; } }

        StoryWindow _window;
        UnityArmatureComponent _bg, _border;
        GameObject _bgObj, _borderObj;
        DragonBones.AnimationState _bgState, _borderState;

        /// <summary>
        /// Every role built so far, keyed by name; AnimationEvent looks roles up by the firing
        /// armature's name, so that name has to match the key.
        /// </summary>
        Dictionary<string, Role> _allRoleDict = new Dictionary<string, Role>();
        /// <summary>
        /// Roles currently on stage, in entry order; "进" animations add to it and "出" animations
        /// remove from it. Fades copy the alpha of element 0 to all of them, so a fade needs at
        /// least one entry.
        /// </summary>
        List<Role> _stageInRoles = new List<Role>();

        GameObject _activeButton;
        Image _activeImage;
        /// <summary>
        /// Two icons; the button shows index 0 and the pair is swapped on each release, so releases
        /// alternate between them.
        /// </summary>
        Sprite[] _activeSprite;

        /// <summary>
        /// Callbacks waiting for a "7" frame event; UseRoleEvt runs and removes them in order.
        /// </summary>
        List<StageRoleEvt> _rolesEvts = new List<StageRoleEvt>();

        /// <summary>
        /// Per-role marker; IsPaperEnabled sets Letter on roles leaving for a letter, and the "2"
        /// frame event turns it back to Stay.
        /// </summary>
        enum RoleState
        {
            Stay,
            Move,
            Break,
            Letter,
        }

        class Role
        {
            public UnityArmatureComponent armature;
            public Material m;
            public RoleState state;
        }

        /// <summary>
        /// 是否是CG
        /// </summary>
        public bool _isShowCG;
        /// <summary>
        /// 是否不存在对白
        /// </summary>
        bool _isNotDiolog;
        /// <summary>
        /// 是否增加CG透明度
        /// </summary>
        bool _isCGAddAlpha;

        /// <summary>
        /// Fade direction flags: Update lowers or raises alpha in steps while one is set, and the
        /// fade-out wins if both are set.
        /// </summary>
        bool _isLessenAlpha, _isAddAlpha;
        /// <summary>
        /// Seconds since the last fade step.
        /// </summary>
        float _timer;

        bool _isBackwards;//回退

        /// <summary>
        /// Working colour: the first stage role's material colour with the stepped alpha, copied to
        /// all roles and to the dialog.
        /// </summary>
        Color _color;

        bool _isLetterBreak;
        /// <summary>
        /// Set while a CG toggle's fade runs; further button releases only swap the icon until the
        /// fade-out ends or the fade-in finishes.
        /// </summary>
        bool _isCGEnabled;//触发CG

        /// <summary>
        /// While set, Update counts _cgHideTime up to _cgHideTimd (0.5 s) and then re-enables the
        /// dialog's Next target; StoryWindow.DialogFinish reads it to hold Next back meanwhile.
        /// </summary>
        public bool _cgHideBeginTimd;//CG计时开始
        float _cgHideTimd = 0.5f;
        float _cgHideTime;

        bool _isLetterColse;

        /// <summary>
        /// Called with true when a non-CG fade-out ends and with false when the matching fade-in
        /// ends, after which it is cleared; it is kept across the fade-out so the same handler sees
        /// both.
        /// </summary>
        System.Action<bool> _hideCallback;

        /// <summary>
        /// Finds the button under the stage, loads its two icons and wires press feedback and the
        /// CG toggle; the button starts hidden.
        /// </summary>
        public StoryStage(StoryWindow window)
        {
            this._window = window;

            StageTransform = window.transform.Find("StoryStage");
            _activeButton = StageTransform.Find("active").gameObject;
            _activeImage = _activeButton.GetComponent<Image>();

            _activeSprite = new Sprite[2];
            _activeSprite[0] = StoryHelper.ResourcesLoad("Story/播放", typeof(Sprite)) as Sprite;
            _activeSprite[1] = StoryHelper.ResourcesLoad("Story/暂停", typeof(Sprite)) as Sprite;

            // Starts with the second loaded icon shown.
            _activeImage.sprite = _activeSprite[1];

            EventTriggerListener.Get(_activeButton).onDown = (GameObject obj) =>
            {
                // A press grows the button by 0.5 per axis; the release handler takes the same
                // amount back.
                _activeButton.transform.localScale += new Vector3(0.5f, 0.5f, 0.5f);
            };

            EventTriggerListener.Get(_activeButton).onUp = (GameObject obj) =>
            {
                // Show the icon at index 0, then swap the pair so the next release shows the other
                // one.
                _activeImage.sprite = _activeSprite[0];
                var temp = _activeSprite[0];
                _activeSprite[0] = _activeSprite[1];
                _activeSprite[1] = temp;
                _activeButton.transform.localScale -= new Vector3(0.5f, 0.5f, 0.5f);

                // A release during any fade, or while a CG toggle is still settling, only changes
                // the icon.
                if (_isLessenAlpha || _isAddAlpha)
                {
                    return;
                }

                if (_isCGEnabled)
                {
                    return;
                }

                // Flip between CG and story view; both branches block Next and Quick on the dialog
                // so nothing advances mid-fade.
                _isShowCG = !_isShowCG;
                _isCGEnabled = true;

                if (_isShowCG)
                {
                    _isCGAddAlpha = false;
                    _window.Diolog.IsQuickRaycastTarget = false;
                    _window.Diolog.IsNextRaycastTarget = false;
                    // Fade roles and dialog out to reveal the CG.
                    _isLessenAlpha = true;
                }
                else
                {
                    _isCGAddAlpha = true;
                    _window.Diolog.IsQuickRaycastTarget = false;
                    _window.Diolog.IsNextRaycastTarget = false;
                    // Fade back in; _isCGAddAlpha makes Update start the 0.5 s delay before Next
                    // returns.
                    _isAddAlpha = true;
                }
            };

            IsActive = false;
        }

        public bool IsActive
        {
            set
            {
                _activeButton.SetActive(value);
            }
        }

        /// <summary>
        /// Builds the two background armatures, scales them and listens to frame events from the
        /// one held in _bg. The armature kept in _bg is built on _borderObj and the one in _border
        /// on _bgObj, so hiding _borderObj hides _bg's armature until PlayBgAnimation shows it
        /// again.
        /// </summary>
        public void InitStage()
        {
            _borderObj = CreateStageBg("出场");
            // Made second and also moved to first sibling, so _bgObj ends up first and draws under
            // _borderObj, and both draw behind the rest of the window.
            _bgObj = CreateStageBg("黑图");

            _bg = DBHelper.BuildDragonBone("出场", "出场", _borderObj, true);
            _border = DBHelper.BuildDragonBone("黑图", "黑图", _bgObj, true);

            _bg.isAlterScale = true;
            _bg.sizeScale = new Vector2(200, 200);

            _border.isAlterScale = true;
            _border.sizeScale = new Vector2(200, 200);

            _borderObj.SetActive(false);

            _bg.transform.localScale = _bg.UIScale;
            _border.transform.localScale = _border.UIScale;

            // Both holders sit 80 units above the window centre.
            _borderObj.transform.localPosition = new Vector3(0, 80, 0);
            _bgObj.transform.localPosition = new Vector3(0, 80, 0);
            _bg.AddDBEventListener(DragonBones.EventObject.FRAME_EVENT, AnimationEvent);
        }

        GameObject CreateStageBg(string bgName)
        {
            GameObject bg = new GameObject(bgName);
            bg.transform.SetParent(_window.transform, false);
            bg.transform.SetAsFirstSibling();

            return bg;
        }

        /// <summary>
        /// Steps the active fade by 0.2 alpha whenever more than 0.04 s has gathered, then counts
        /// the CG delay. From alpha 1 it takes about five steps to reach 0, so a full fade lasts at
        /// least 0.2 s and moves at most one step per frame.
        /// </summary>
        public void Update()
        {
            if (_isLessenAlpha)
            {
                // _isLetterBreak stays set through the fade-out and is cleared only when a fade-in
                // completes.
                _isLetterBreak = true;
                _timer += Time.deltaTime;
                if (_timer > 0.04f)
                {
                    // The first on-stage role's colour is the reference for everyone; a fade
                    // requires at least one role on stage.
                    _color = _stageInRoles[0].m.color;
                    _color.a -= 0.2f;

                    _stageInRoles.ForEach((Role role) =>
                    {
                        role.m.color = _color;
                    });

                    _window.Diolog.AlterDialogColor = _color;
                    // The dialog box colour and word alpha follow the roles.
                    _window.Diolog.AlterWordA = _color.a;

                    if (_color.a <= 0)
                    {
                        _isLessenAlpha = false;

                        // A CG fade-out ends by freeing the button and stopping any pending CG
                        // delay; a letter fade-out instead reports true to the caller of
                        // IsPaperEnabled.
                        if (_isShowCG)
                        {
                            _cgHideBeginTimd = false;
                            _cgHideTime = 0;
                            _isCGEnabled = false;
                        }
                        else
                        {
                            if (_hideCallback != null)
                            {
                                _hideCallback(true);
                            }
                        }
                    }

                    // The step timer restarts after every step, not only at the end.
                    _timer = 0;
                }
            }
            else if (_isAddAlpha)
            {
                _timer += Time.deltaTime;
                if (_timer > 0.04f)
                {
                    _color = _stageInRoles[0].m.color;
                    _color.a += 0.2f;

                    _stageInRoles.ForEach((Role role) =>
                    {
                        role.m.color = _color;
                    });

                    _window.Diolog.AlterDialogColor = _color;
                    _window.Diolog.AlterWordA = _color.a;

                    // Completion clears _isLetterBreak; a CG fade-in then starts the Next delay,
                    // while any other fade-in reports false and drops the callback.
                    if (_color.a >= 1)
                    {
                        _isAddAlpha = false;
                        _isLetterBreak = false;

                        if (_isCGAddAlpha)
                        {
                            _isCGEnabled = false;
                            _cgHideBeginTimd = true;
                            _cgHideTime = 0;
                        }
                        else
                        {
                            if (_hideCallback != null)
                            {
                                _hideCallback(false);
                            }
                            _hideCallback = null;
                        }
                    }

                    _timer = 0;
                }
            }

            // Runs apart from the fades: after 0.5 s it re-enables Next, unless a new CG toggle
            // started in between.
            if (_cgHideBeginTimd)
            {
                _cgHideTime += Time.deltaTime;
                if (_cgHideTime >= _cgHideTimd)
                {
                    _cgHideBeginTimd = false;
                    _cgHideTime = 0;
                    if (!_isCGEnabled)
                    {
                        _isCGAddAlpha = false;
                        _window.Diolog.IsNextRaycastTarget = true;
                    }
                }
            }
        }

        /// <summary>
        /// Empty holder under the stage for one role armature.
        /// </summary>
        GameObject CreateArmatureObj(string roleName)
        {
            GameObject armatureObj = new GameObject(roleName);
            armatureObj.transform.SetParent(StageTransform, false);

            return armatureObj;
        }

        /// <summary>
        /// 创建角色
        /// </summary>
        /// <param name="roleName"></param>
        /// <returns></returns>
        Role CreateRole(string roleName)
        {
            // Builds the role's armature on its own holder, sizes it to 100×100, places it 137
            // units below the anchor, starts "观望1" once and routes its frame events to
            // AnimationEvent. The Role keeps the first atlas's UI material, which the fades
            // recolour.
            var armatureObj = CreateArmatureObj(roleName);

            // 动态创建骨骼
            var armatureComponent = DBHelper.BuildDragonBone(roleName, roleName, armatureObj, true);

            armatureComponent.isAlterScale = true;
            armatureComponent.sizeScale = new Vector2(100, 100);

            var ts = armatureObj.AddComponent<RectTransform>();
            ts.transform.localScale = armatureComponent.UIScale;
            ts.anchoredPosition = new Vector2(0, -137);
            // First sibling, so each newer role draws behind the ones already created.
            ts.SetAsFirstSibling();

            // 插入动画
            armatureComponent.animation.Play("观望1", 1);

            armatureComponent.AddDBEventListener(DragonBones.EventObject.FRAME_EVENT, AnimationEvent);

            return new Role
            {
                armature = armatureComponent,
                m = armatureComponent.unityData.textureAtlas[0].uiMaterial
            };
        }

        /// <summary>
        /// 添加角色
        /// </summary>
        /// <param name="roleName"></param>
        public void AddRole(string roleName)
        {
            // Duplicate names are skipped, so a role is built once and reused by later chapters; a
            // new role starts fully opaque white.
            if (_allRoleDict.ContainsKey(roleName))
            {
                return;
            }
            var role = CreateRole(roleName);
            role.m.color = Color.white;
            if (role != null)
            {
                _allRoleDict.Add(roleName, role);
            }
        }

        /// <summary>
        /// Returns null for a name never added; AlterRoleStage and the other callers need the role
        /// to exist.
        /// </summary>
        Role GetRole(string roleName)
        {
            Role role;
            _allRoleDict.TryGetValue(roleName, out role);
            return role;
        }

        /// <summary>
        /// An empty animation name does nothing and reports true. Otherwise the animation goes
        /// through AlterRoleStage, and the result is false only for names containing "进", an entry.
        /// </summary>
        public bool PlayRoleAnimation(string roleName, string animationName)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                return true;
            }
            AlterRoleStage(GetRole(roleName), animationName);

            return animationName.IndexOf("进") == -1;
        }

        /// <summary>
        /// Chooses how to play from marker characters, checked in this order. "退" plays once, and
        /// when the previous animation also held "退" it jumps to frame 8 instead of restarting. "出"
        /// removes the role from the stage list and plays once. "进" plays once and adds the role if
        /// it is absent. Anything else loops forever (playTimes -1). A name with both "退" and "出"
        /// takes the first branch and stays on stage.
        /// </summary>
        void AlterRoleStage(Role role, string animationName)
        {
            if (animationName.IndexOf("退") > -1)
            {
                if (role.armature.animation.lastAnimationName.IndexOf("退") > -1)
                {
                    role.armature.animation.GotoAndPlayByFrame(animationName, 8, 1);
                }
                else
                {
                    role.armature.animation.Play(animationName, 1);
                }
            }
            else if (animationName.IndexOf("出") > -1)
            {
                _stageInRoles.Remove(role);
                role.armature.animation.Play(animationName, 1);
            }
            else if (animationName.IndexOf("进") > -1)
            {
                role.armature.animation.Play(animationName, 1);
                if (!_stageInRoles.Contains(role))
                {
                    _stageInRoles.Add(role);
                }
            }
            else
            {
                role.armature.animation.Play(animationName, -1);
            }
        }

        /// <summary>
        /// Applies the animation at once, with no empty-name check and no result.
        /// </summary>
        public void PlayRoleEvtAnimation(string roleName, string animationName)
        {
            AlterRoleStage(GetRole(roleName), animationName);
        }

        /// <summary>
        /// Plays the animation once in reverse (timeScale -1) and queues an event that returns the
        /// role to Stay when the next "7" frame event runs the queue.
        /// </summary>
        public void BeBeingCGRoleBack(string roleName, string animationName)
        {
            Role role = GetRole(roleName);
            _rolesEvts.Add(new StageRoleEvt(() =>
            {
                role.state = RoleState.Stay;
            }));

            var ani = role.armature.animation.Play(animationName, 1);
            ani.timeScale = -1;
        }

        public void AddRoleEvt(StageRoleEvt evt)
        {
            _rolesEvts.Add(evt);
        }

        /// <summary>
        /// Runs every queued event in order and empties the queue, returning whether anything ran.
        /// Removing index 0 and stepping i back keeps i at 0, so events queued by a running event
        /// also run in this call.
        /// </summary>
        public bool UseRoleEvt()
        {
            if (_rolesEvts.Count > 0)
            {
                for (int i = 0; i < _rolesEvts.Count; i++)
                {
                    _rolesEvts[i]();
                    _rolesEvts.RemoveAt(i);
                    if (_rolesEvts.Count > 0)
                    {
                        i--;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// true stores the callback, clears the dialog, starts the fade-out and sends every
        /// on-stage role out with its last animation name plus "反出", marking it Letter. false
        /// starts the fade-in and brings each role back with the first three characters of its last
        /// animation name plus "进"; e.g. "abc反出" becomes "abc进", so role animation names need a
        /// three-character prefix. The false path keeps the stored callback, which the fade-in
        /// later calls with false.
        /// </summary>
        public void IsPaperEnabled(bool isEnabled, System.Action<bool> hideCallback)
        {
            if (isEnabled)
            {
                _hideCallback = hideCallback;
                _window.ResetDiolog();
                _isLessenAlpha = true;

                for (int i = 0; i < _stageInRoles.Count; i++)
                {
                    _stageInRoles[i].state = RoleState.Letter;
                    _stageInRoles[i].armature.animation.Play(_stageInRoles[i].armature.animation.lastAnimationName + "反出", 1);
                }
                _isLetterColse = true;
            }
            else
            {
                _isAddAlpha = true;

                for (int i = 0; i < _stageInRoles.Count; i++)
                {
                    _stageInRoles[i].armature.animation.Play(_stageInRoles[i].armature.animation.lastAnimationName.Substring(0, 3) + "进", 1);
                }
            }

        }

        /// <summary>
        /// 倒放动画
        /// </summary>
        public void Finish()
        {
            // Only the first call counts: it marks the stage as backwards and reverses the
            // background, whose "goin1" and "goin3" frame events then close the story.
            if (_isBackwards)
            {
                return;
            }
            _isBackwards = true;

            PlayBgAnimation(-1);
        }

        /// <summary>
        /// Handles frame events from every armature, dispatched by event name; the names with an
        /// empty case are received and ignored.
        /// </summary>
        void AnimationEvent(string type, EventObject eventObject)
        {
            switch (eventObject.name)
            {
                case "1":
                    break;
                case "2":
                    // Drops the last character of the playing animation's name and applies the
                    // rest to the firing role; e.g. a state named "abc1" becomes "abc", which has
                    // no marker and loops.
                    var playName = eventObject.animationState.name.Remove(eventObject.animationState.name.Length - 1);
                    AlterRoleStage(GetRole(eventObject.armature.name), playName);

                    // After a letter, the first such event clears every Letter mark; with more
                    // than one role on stage it stops there, so the story advances on a later
                    // event. Reading index 0 needs a role on stage.
                    if (_stageInRoles[0].state == RoleState.Letter)
                    {
                        foreach (var item in _stageInRoles)
                        {
                            if (item.state == RoleState.Letter)
                            {
                                item.state = RoleState.Stay;
                            }
                        }
                        if (_stageInRoles.Count > 1)
                        {
                            return;
                        }
                    }
                    // Advance the dialog, then replay the dialog box animation when the next line
                    // faces a new direction.
                    _window.Next();

                    if (_window.IsAlterDiologBox())
                    {
                        if (!_window.Diolog.IsDialogBoxActive)
                        {
                            _window.Diolog.IsDialogBoxActive = true;
                        }
                        _window.Diolog.PlayDiologBox = 2;
                    }
                    break;
                case "3":
                    break;
                case "4":
                    break;
                case "5":
                    break;
                case "6":
                    // Advances only while the current entry is an event line, one without a
                    // speaker.
                    if (_window.IsEvent)
                    {
                        _window.Next();
                    }
                    break;
                case "7":
                    UseRoleEvt();
                    break;
                case "8":
                    // Marks the firing role Stay only when no role events are waiting.
                    if (_rolesEvts.Count == 0)
                    {
                        GetRole(eventObject.armature.name).state = RoleState.Stay;
                    }
                    break;
                case "goin1":
                    // The forward intro ends by showing the first line; the reversed run hides the
                    // background armature and closes the window.
                    if (!_isBackwards)
                    {
                        _window.Next();
                    }
                    else
                    {
                        _borderObj.SetActive(false);
                        _window.Finish();
                    }
                    break;
                case "goin2":
                    break;
                case "goin3":
                    if (_isBackwards)
                    {
                        // Every role plays its "反出" clip once, as an exit, even when the name also
                        // holds "退"; the list is then cleared.
                        for (int i = 0; i < _stageInRoles.Count; i++)
                        {
                            _stageInRoles[i].armature.animation.Play(_stageInRoles[i].armature.animation.lastAnimationName.Substring(0, 3) + "反出", 1);
                        }
                        _stageInRoles.Clear();
                    }

                    break;
            }
        }

        /// <summary>
        /// The first call starts "goin" once on both armatures and ignores timeScale. Later calls
        /// rewind the kept states to time 0 and replay them once at the given timeScale, 1 forward
        /// or -1 reversed, with the same settings on both so they stay in step.
        /// </summary>
        public void PlayBgAnimation(int timeScale)
        {
            if (!_borderObj.activeSelf)
            {
                _borderObj.SetActive(true);
                // Showing the hidden border also clears _isBackwards, so Finish can reverse again
                // later.
                _isBackwards = false;
            }

            if (_borderState == null)
            {
                _borderState = _border.animation.Play("goin", 1);
                _bgState = _bg.animation.Play("goin", 1);
                return;
            }
            _borderState.Play();
            _borderState.currentTime = 0;
            _borderState.playTimes = 1;
            _borderState.timeScale = timeScale;

            _bgState.Play();
            _bgState.currentTime = 0;
            _bgState.playTimes = 1;
            _bgState.timeScale = timeScale;
        }
    }
}
