/*
 * Drives a room's seasonal look and its window. Seasons 0 to 3 tint a fixed set of sprites and
 * show or hide weather objects, and the window switches between open and closed sprite sets. Init
 * resolves the names into objs once, and every later step addresses them by list index.
 * OnSeason(int) and the window toggles change state. UnitUpdate then runs a rain cycle for season
 * 1 and a 5 second timer that restores the object at index 13 or 14. The chosen season is kept in
 * the static season and dispatched as a roleSeason event.
 */
using UnityEngine;
using UnityEngine.UI;
using RoomUnit;
using System.Collections.Generic;

public class Season : UnitComponent, IUnitAction
{
    public static int season = 0;
    public Sprite[] sprites;

    SpriteRenderer window_Bright_Sprites;
    SpriteRenderer window_Dark_Sprites;
    SpriteRenderer floor_Bright_Sprites;
    SpriteRenderer floor_Dark_Sprites;

    float colliderTime_1, colliderTime_2;
    bool colliderBool_1, colliderBool_2;

    public static bool colliderBool;

    Color color;

    int windowState;

    UnitEventClass<int> unitEvent;

    int currentSeason = -1;

    bool switchWindow = true;


    /// <summary>
    /// Order matters: objs follows this list, so index 13 is 0(Clone), 15 to 18 are the Hue, Rain,
    /// Drop and Snow clones, and 19 to 21 are the snow clones; inserting or moving a name shifts
    /// every index used below.
    /// </summary>
    string[] names = { "窗户开-亮面", "窗户开-暗面", "地板光-开窗-亮面", "地板光-开窗-暗面", "墙面-暗面-0", "三角柜暗面", "桌-暗面", "窗户开-暗面", "三角柜亮面", "桌-亮面", "窗沿-高亮", "窗沿-亮", "桌-亮面2", "0(Clone)", "1(Clone)", "Hue(Clone)", "Rain(Clone)", "Drop(Clone)", "Snow(Clone)", "窗沿-开-积雪(Clone)", "窗沿-关-积雪(Clone)", "背景-积雪(Clone)" };
    List<GameObject> objs = new List<GameObject>();
    public override void Init(UnitManager unitManager)
    {
        base.Init(manager);

        Transform Room = GameObject.Find("Room").transform;
        foreach (var name in names)
        {
            // Each name is looked up first as a direct child of Room, then scene-wide; a name
            // found by neither adds null, which keeps later indices aligned.
            Transform child = Room.Find(name);
            GameObject obj = null;
            if (child == null)
            {
                obj = GameObject.Find(name);
            }
            else
            {
                obj = child.gameObject;
            }
            objs.Add(obj);
        }

        // Index 21 is replaced with the first child of the Snow clone at index 18, so it follows
        // that object rather than the name lookup.
        objs[21] = objs[18].transform.GetChild(0).gameObject;


        window_Bright_Sprites = objs[0].GetComponent<SpriteRenderer>();
        window_Dark_Sprites = objs[1].GetComponent<SpriteRenderer>();
        floor_Bright_Sprites = objs[2].GetComponent<SpriteRenderer>();
        floor_Dark_Sprites = objs[3].GetComponent<SpriteRenderer>();

        // Starts with 13 shown and 14 hidden, the same state the 5 second timer leaves after the
        // window opens.
        objs[13].SetActive(true);
        objs[14].SetActive(false);

        unitEvent = new UnitEventClass<int>();
    }

    void OnSeason()
    {
        // Seasons 0 and 2 reset the twelve listed sprites to white, and 1 and 3 apply fixed tints;
        // any other value leaves colors as they were.
        switch (season)
        {
            case 0:
            case 2:
                objs[3].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                objs[4].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                objs[5].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                objs[6].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                objs[1].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                objs[2].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                objs[8].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                objs[9].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                objs[0].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                objs[10].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                objs[11].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                objs[12].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                break;
            case 1:
            case 3:
                objs[3].GetComponent<SpriteRenderer>().color = new Vector4(0.95f, 0.98f, 0.99f, 1);
                objs[4].GetComponent<SpriteRenderer>().color = new Vector4(0.97f, 0.89f, 0.8f, 1);
                objs[5].GetComponent<SpriteRenderer>().color = new Vector4(0.96f, 0.9f, 0.83f, 1);
                objs[6].GetComponent<SpriteRenderer>().color = new Vector4(0.91f, 0.93f, 0.95f, 1);

                objs[1].GetComponent<SpriteRenderer>().color = new Vector4(1f, 1f, 1f, 1);
                objs[2].GetComponent<SpriteRenderer>().color = new Vector4(0.88f, 0.96f, 1, 1);

                objs[8].GetComponent<SpriteRenderer>().color = new Vector4(1, 1, 1, 1);
                objs[9].GetComponent<SpriteRenderer>().color = new Vector4(0.89f, 0.88f, 0.82f, 1);
                objs[0].GetComponent<SpriteRenderer>().color = new Vector4(1f, 1f, 1f, 1);
                objs[10].GetComponent<SpriteRenderer>().color = new Vector4(1f, 1f, 1f, 1);
                objs[11].GetComponent<SpriteRenderer>().color = new Vector4(1f, 1f, 1f, 1);
                objs[12].GetComponent<SpriteRenderer>().color = new Vector4(0.83f, 0.81f, 0.81f, 1);
                break;
        }
    }

    void OnRainTime()
    {
        // Sets the rain cycle to 60 seconds dry, then 20 seconds of rain, both counted down in
        // UnitUpdate.
        rainTime = 60;

        rainTime_2 = 20;
    }

    float rainTime, rainTime_2;

    bool rainBool;

    void OnSwitchWindow()
    {
        // Season 1 starts the rain cycle; the other seasons stop it.
        if (season == 1)
        {
            objs[15].SetActive(true);

            rainBool = true;

            OnRainTime();

            // Index 21 is a child of 18, so hiding 18 also takes 21 out of the active hierarchy.
            objs[18].SetActive(false);
            objs[19].SetActive(false);
            objs[20].SetActive(false);
        }

        if (season == 3)
        {

            objs[18].SetActive(true);
            objs[21].SetActive(true);
            objs[15].SetActive(true);

            // Ledge snow follows the window: index 19 while it is open, 20 while it is closed.
            if (switchWindow)
            {
                objs[19].SetActive(true);
                objs[20].SetActive(false);
            }
            else
            {
                objs[19].SetActive(false);
                objs[20].SetActive(true);
            }
            objs[16].SetActive(false);
            objs[17].SetActive(false);

            rainBool = false;
        }

        // Seasons 0 and 2 hide every weather object from 15 to 21 and stop the rain cycle.
        if (season == 0 || season == 2)
        {
            objs[18].SetActive(false);
            objs[19].SetActive(false);
            objs[20].SetActive(false);


            objs[15].SetActive(false);
            objs[16].SetActive(false);
            objs[17].SetActive(false);
            objs[21].SetActive(false);

            rainBool = false;
        }
    }

    public void UnitUpdate()
    {
        // Nothing here runs until the Tips key exists in PlayerPrefs, and that includes the window
        // timers started by OnWindow.
        if (PlayerPrefs.HasKey("Tips") == true)
        {
            if (rainBool)
            {
                // The dry phase lasts while rainTime is 0 or more; after OnRainTime, rain starts
                // once about 60 seconds have been counted.
                if (rainTime < 0)
                {
                    objs[15].SetActive(true);


                    // Index 16 shows in every rain frame, and 17 only while the window is closed.
                    if (switchWindow)
                    {
                        objs[16].SetActive(true);
                        objs[17].SetActive(false);
                    }
                    else
                    {
                        objs[16].SetActive(true);
                        objs[17].SetActive(true);
                    }


                    if (rainTime_2 > 0)
                    {
                        rainTime_2 -= Time.deltaTime;
                    }
                    else
                    {
                        objs[16].SetActive(false);
                        objs[17].SetActive(false);

                        // When rainTime_2 runs out, the rain objects hide and the cycle restarts,
                        // so it repeats about every 80 seconds while rainBool holds.
                        OnRainTime();
                    }
                }
                else
                {
                    objs[15].SetActive(false);

                    rainTime -= Time.deltaTime;
                }
            }

            // OnWindow arms only one of the two timers per call, so after 5 seconds only one of 13
            // or 14 comes back and the static colliderBool clears.
            if (colliderBool_1)
            {
                if (colliderTime_1 > 0)
                {
                    colliderTime_1 -= Time.deltaTime;
                }
                else
                {
                    objs[13].SetActive(true);

                    colliderBool_1 = false;

                    colliderBool = false;
                }
            }

            if (colliderBool_2)
            {
                if (colliderTime_2 > 0)
                {
                    colliderTime_2 -= Time.deltaTime;
                }
                else
                {
                    objs[14].SetActive(true);

                    colliderBool_2 = false;

                    colliderBool = false;
                }
            }
        }
    }



    /// <summary>
    /// 开关窗-开启窗框内敲击声与碰撞
    /// </summary>
    public void OnWindow(int Value)
    {
        // Only 0 (open) and 1 (closed) change sprites and objects; sprites needs at least eight
        // entries, with open using 2, 3, 5 and 7 and closed using 0, 1, 4 and 6. Any other value
        // skips the switch but still sets the audio flags and windowState.
        switch (Value)
        {
            case 0:
                //开启
                window_Bright_Sprites.sprite = sprites[2];
                window_Dark_Sprites.sprite = sprites[3];
                floor_Bright_Sprites.sprite = sprites[5];
                floor_Dark_Sprites.sprite = sprites[7];

                //开窗游戏物体
                objs[0].transform.localPosition = new Vector3(-2.7f, 5.29f, 0);
                objs[1].transform.localPosition = new Vector3(-2.24f, 5.49f, 0);

                objs[2].transform.localPosition = new Vector3(-2.63f, -3.44f, 0);
                // The object at index 3 keeps the same position in both states.
                objs[3].transform.localPosition = new Vector3(0, -4.6f, 0);

                colliderBool = true;
                //开窗游戏物体


                objs[13].SetActive(false);
                objs[14].SetActive(false);
                // Opening hides both 13 and 14 and arms a 5 second timer that brings back only 13;
                // closing does the same for 14.
                colliderTime_1 = 5;
                colliderTime_2 = 0;
                colliderBool_1 = true;
                colliderBool_2 = false;


                switchWindow = true;
                break;
            case 1:
                //关闭
                window_Bright_Sprites.sprite = sprites[0];
                window_Dark_Sprites.sprite = sprites[1];
                floor_Bright_Sprites.sprite = sprites[4];
                floor_Dark_Sprites.sprite = sprites[6];


                //关窗游戏物体
                objs[0].transform.localPosition = new Vector3(-2.52f, 4.66f, 0);
                objs[1].transform.localPosition = new Vector3(-2.16f, 4.87f, 0);


                objs[2].transform.localPosition = new Vector3(-2.66f, -3.54f, 0);
                objs[3].transform.localPosition = new Vector3(0, -4.6f, 0);

                colliderBool = true;
                //关窗游戏物体


                objs[13].SetActive(false);
                objs[14].SetActive(false);
                colliderTime_1 = 0;
                colliderTime_2 = 5;
                colliderBool_2 = true;
                colliderBool_1 = false;


                switchWindow = false;
                break;
        }


        // The audio follows Value: a closed window sets IsCloseWindow, and an open one passes true
        // to CheckBgm for the named track.
        UnitySingleton<AudioManager>.Instance.IsCloseWindow = Value == 1;

        UnitySingleton<AudioManager>.Instance.CheckBgm("街道", Value == 0);


        // Stored for the toggles below; windowState starts at 0, so the first toggle closes the
        // window.
        windowState = Value;
    }



    public void OnSeason(int Value)
    {
        // currentSeason starts at -1, so the first call always applies; a repeated value does
        // nothing, and no event is sent.
        if (currentSeason == Value)
        {
            //如果时间段不发生变化，那么不执行
            return;
        }
        currentSeason = Value;



        // Values outside 0 to 3 still replace currentSeason but leave season unchanged, so the
        // refresh and event below repeat the old season; Value 7 after 2 reapplies season 2.
        switch (Value)
        {
            case 0:
                season = 0;
                break;
            case 1:
                season = 1;
                break;
            case 2:
                season = 2;
                break;
            case 3:
                season = 3;
                break;
        }


        // Colors are applied before the weather objects, and the event carries the static season
        // value.
        OnSeason();


        OnSwitchWindow();


        Singleton<EventManager>.Instance.DispatchEvent("roleSeason", unitEvent.SetValue(season));
    }


    public void WindowEnable()
    {
        // The flip works this way: a stored 1 opens (0), and any other stored value closes (1).
        OnWindow(windowState == 1 ? 0 : 1);
        UnitySingleton<AudioManager>.Instance.PlayEffectAudio("开窗");
    }


    public override void MouseUp()
    {
        // Same toggle as WindowEnable, run on a mouse release over this unit.
        OnWindow(windowState == 1 ? 0 : 1);
        UnitySingleton<AudioManager>.Instance.PlayEffectAudio("开窗");
    }


    public void OnEvent(string name, object obj)
    {
        // Only integer payloads act: 1 toggles the window, and values above 9 are seasons offset
        // by 10, so 12 selects season 2; all other payloads are ignored.
        if (obj is int number)
        {
            if (number == 1)
            {
                OnWindow(windowState == 1 ? 0 : 1);
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("开窗");
            }
            else if (number > 9)
            {
                OnSeason(number - 10);
            }
        }
    }
}
