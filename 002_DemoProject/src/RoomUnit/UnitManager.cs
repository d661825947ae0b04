/*
 * Keeps room units in a dictionary keyed by each component's runtime type name. A second map links
 * GameObject names to those type names, so mouse events that arrive by object name reach the right
 * unit. RegisterEvent hooks EventManager listeners that spawn bought decorations or call
 * registered units, and each listener casts the payload to the UnitEventClass type it expects.
 * LoadData migrates old PlayerPrefs flags and then replays purchases by dispatching events, so
 * RegisterEvent must run first. Update ticks every registered IUnitAction once per call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RoomUnit
{
    public sealed class UnitManager : IUnitRegisterEvent
    {
        //游戏管理器
        public GameManager GameManager { get; private set; }

        //单位组件
        private Dictionary<string, UnitComponent> _components = new Dictionary<string, UnitComponent>();

        //单位名称
        private Dictionary<string, string> _componentNameMap = new Dictionary<string, string>();

        //单位动作
        private List<IUnitAction> _unitActions = new List<IUnitAction>();

        public UnitManager(GameManager gameManager)
        {
            this.GameManager = gameManager;
        }

        public void RegisterEvent()
        {
            //打开人物
            Singleton<EventManager>.Instance.AddEventListener(UnitEventName.SHOW_ROLE, (string name, object obj) =>
            {
                // The listener removes itself, so later SHOW_ROLE dispatches do nothing.
                this.GetUnitComponents<RoleUnit>().gameObject.SetActive(true);

                Singleton<EventManager>.Instance.RemoveEventListener(UnitEventName.SHOW_ROLE);
            });

            //季节面板
            Singleton<EventManager>.Instance.AddEventListener(UnitEventName.SEASON, (string name, object obj) =>
            {
                // The payload must be a UnitEventClass<int>, or the cast throws
                // InvalidCastException.
                this.GetUnitComponents<Season>().OnSeason(((UnitEventClass<int>)obj).Value);
            });

            //日历本
            Singleton<EventManager>.Instance.AddEventListener("CalendaryUnit", (string name, object obj) =>
            {
                this.GetUnitComponents<CalendaryUnit>().AlterMonth(((UnitEventClass<string>)obj).Value);
            });

            //招财猫
            Singleton<EventManager>.Instance.AddEventListener(UnitEventName.SHOW_CAT_FORTUNE, (string name, object obj) =>
            {
                // The unit is placed under DecorateNode in local space. Init is called before
                // registering because AddComponents does not call it.
                var go = GameObject.Instantiate((GameObject)ResourcesHelper.Load("ScenePrefab/Decorate/CatFortune"), this.GameManager.DecorateNode, false);

                var catFortune = go.GetComponent<CatFortune>();
                catFortune.Init(this);
                catFortune.ShowUnit();

                this.AddComponents(catFortune);
            });

            //电视机
            Singleton<EventManager>.Instance.AddEventListener(UnitEventName.BUY_TV, (string name, object obj) =>
            {
                // When the fan was also bought it is spawned first, and its listener is then
                // removed so it appears only once.
                if (GameData.GetData<TVData>().isBuyFC)//显示电风扇
                {
                    Singleton<EventManager>.Instance.DispatchEvent(UnitEventName.BUY_FC);

                    //让电风扇初始化购买完成后删除事件
                    Singleton<EventManager>.Instance.RemoveEventListener(UnitEventName.BUY_FC);
                }

                var go = GameObject.Instantiate((GameObject)ResourcesHelper.Load("ScenePrefab/Decorate/TV"), this.GameManager.DecorateNode, false);

                var tv = go.GetComponent<TV>();
                // TV.Init calls Buy, which removes the BUY_TV listener, so a second dispatch
                // spawns no second TV.
                tv.Init(this);

                this.AddComponents(tv);
            });

            Singleton<EventManager>.Instance.AddEventListener(UnitEventName.OPEN_TV, (string name, object obj) =>
            {
                // With no TV registered, GetUnitComponents returns null and this line throws
                // NullReferenceException.
                this.GetUnitComponents<TV>().TVClose();
            });

            //电风扇
            Singleton<EventManager>.Instance.AddEventListener(UnitEventName.BUY_FC, (string name, object obj) =>
            {
                // The fan is not added to _components, so it receives no routed mouse events.
                var go = GameObject.Instantiate((GameObject)ResourcesHelper.Load("ScenePrefab/Decorate/FC"), this.GameManager.DecorateNode, false);
            });

            //收音机
            Singleton<EventManager>.Instance.AddEventListener(UnitEventName.ADD_REDIO_SOURCE, (string name, object obj) =>
            {
                this.GetUnitComponents<RadioUnit>().LockChannel(((UnitEventClass<string>)obj).Value);
            });

            Singleton<EventManager>.Instance.AddEventListener("WorkbenchUnit", (string name, object obj) =>
            {
                this.GetUnitComponents<WorkbenchUnit>().OpenReadPanel();
            });

            //道具
            Singleton<EventManager>.Instance.AddEventListener("CollectionUnit", (string name, object obj) =>
            {
                this.GetUnitComponents<CollectionUnit>().ShowProp((CollectionProp)obj);
            });

            //成就
            Singleton<EventManager>.Instance.AddEventListener("AchievementUnit", (string name, object obj) =>
            {
                this.GetUnitComponents<AchievementUnit>().ShowAchievement(((UnitEventClass<int>)obj).Value);
            });
            Singleton<EventManager>.Instance.AddEventListener(UnitEventName.PLAY_ACHIEVEMENT, (string name, object obj) =>
            {
                this.GetUnitComponents<AchievementUnit>().MouseUp();
            });

            //故事关联
            Singleton<EventManager>.Instance.AddEventListener(UnitEventName.STORY_CORRELATION, (string name, object obj) =>
            {
                this.GetUnitComponents<RadioUnit>().StopAudio();
            });
        }

        public void Update()
        {
            lock (this._unitActions)
            {
                foreach (IUnitAction unit in this._unitActions)
                {
                    unit.UnitUpdate();
                }
            }
        }

        public void AddUptate(IUnitAction unitAction)
        {
            lock (this._unitActions)
            {
                // Contains keeps an action from being ticked twice per frame.
                if (!this._unitActions.Contains(unitAction))
                {
                    this._unitActions.Add(unitAction);
                }
            }
        }

        private UnitComponent GetComponents(string name)
        {
            // TryGetValue leaves value null for an absent name, so both paths return null for
            // unknown or empty names.
            if (!this._components.TryGetValue(name, out UnitComponent value))
            {
                return value;
            }

            return value;
        }

        public T GetUnitComponents<T>() where T : UnitComponent
        {
            // The key is the exact type name, so a unit registered as a subclass is not found
            // through its base type. A miss returns null.
            if (!this._components.TryGetValue(typeof(T).Name, out UnitComponent value))
            {
                return (T)value;
            }

            return (T)value;
        }

        public void AddComponents(UnitComponent component)
        {
            // A second unit of the same type is ignored. A different type whose object name is
            // already mapped makes Add throw ArgumentException.
            if (!this._components.ContainsKey(component.GetType().Name))
            {
                this._components.Add(component.GetType().Name, component);
                this._componentNameMap.Add(component.name, component.GetType().Name);

                if(component is IUnitAction)
                {
                    AddUptate((IUnitAction)component);
                }
            }
        }

        public void AddComponentsInChildren(Transform transform)
        {
            // Inactive children are included. Unlike AddComponents, this method calls Init itself
            // and adds without checking, so a duplicate type name or object name throws
            // ArgumentException.
            var comps = transform.GetComponentsInChildren<UnitComponent>(true);
            foreach (var comp in comps)
            {
                comp.Init(this);

                this._components.Add(comp.GetType().Name, comp);
                this._componentNameMap.Add(comp.name, comp.GetType().Name);

                if(comp is IUnitAction)
                {
                    AddUptate((IUnitAction)comp);
                }
            }
        }

        private string GetComponentName(string name)
        {
            string value = string.Empty;

            this._componentNameMap.TryGetValue(name, out value);

            // An object that is no registered unit (the fan) gives an empty name, which finds no unit.
            return value ?? string.Empty;
        }

        //游戏数据兼容处理(转换之前保存方式)
        private void FormerDataWriteFile()
        {
            //如果招财猫数据为1表示为购买
            if (PlayerPrefs.GetString("招财猫").Equals("1"))
            {
                // This runs only when the old key holds "1". The new flag is then set and saved.
                GameData.GetData<PlayerData>().isCatFortune = true;
                GameData.SaveData(typeof(PlayerData));
            }

            // The fan flag is read from the old key only while the new data is false, so an
            // existing true is never overwritten.
            if (!GameData.GetData<TVData>().isBuyFC)
            {
                if (PlayerPrefs.GetString("小爸王").Equals("1"))
                {
                    GameData.GetData<TVData>().isBuyFC = true;
                    GameData.SaveData(typeof(TVData));
                }
            }
        }

        /// <summary>
        /// 游戏数据
        /// </summary>
        public void LoadData()
        {
            //游戏数据兼容处理(转换之前保存方式到新的方式)
            FormerDataWriteFile();

            // Migration runs first so that these checks see flags from old saves.
            if (GameData.GetData<PlayerData>().isCatFortune)
            {
                Singleton<EventManager>.Instance.DispatchEvent(UnitEventName.SHOW_CAT_FORTUNE);
            }

            if (GameData.GetData<TVData>().isBuyTv)
            {
                Singleton<EventManager>.Instance.DispatchEvent(UnitEventName.BUY_TV);
            }
        }

        //鼠标按下
        public void MouseDown(string name)
        {
            // The object name is mapped to a type name first. Unregistered names end as null, and
            // the press is ignored.
            UnitComponent component = this.GetComponents(this.GetComponentName(name));

            if (component == null)
            {
                return;
            }

            component.MouseDown();
        }

        //鼠标按起
        public void MouseUp(string name)
        {
            UnitComponent component = this.GetComponents(this.GetComponentName(name));

            if (component == null)
            {
                return;
            }

            component.MouseUp();
        }

        //释放鼠标
        public void MouseUpFail(string name)
        {
            UnitComponent component = this.GetComponents(this.GetComponentName(name));

            if (component == null)
            {
                return;
            }

            component.MouseUpFail();
        }
    }
}
