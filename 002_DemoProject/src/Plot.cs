/*
 * Runs a storyline gauge: a slider value fPlot fills toward fPlotMax, and two marker objects act
 * as stored charges. AddStoryline adds 1 per call; when the gauge is full it lights the next
 * marker, resets the fill and raises the maximum (10 jumps to 30, then +1 per fill up to 100).
 * Once the last marker lights, the runner object appears and filling stops. ConsumeStoryline
 * spends markers from a stack and opens the story window. plotMarker is the index of the last lit
 * marker, -1 for none; InitializePlot must run first to find the UI and restore the fill, maximum
 * and markers from PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BRARILIO;
public class Plot : IPlot
{

    /// <summary>
    /// 当前槽值
    /// </summary>
    float fPlot;
    /// <summary>
    /// 剧情槽最大值
    /// </summary>
    float fPlotMax;
    /// <summary>
    /// 最大值上限
    /// </summary>
    const float fPlotUpperLimit = 100;
    /// <summary>
    /// 每次添加的剧情值
    /// </summary>
    const float fPlotAdd = 1;
    /// <summary>
    /// 等差递增的量
    /// </summary>
    float fPlotMaxAdd = 1;
    /// <summary>
    /// 标记
    /// </summary>
    int plotMarker;
    /// <summary>
    /// 剧情item
    /// </summary>
    GameObject[] plotMarkerObjects = new GameObject[2];
    /// <summary>
    /// 剧情槽
    /// </summary>
    Slider plotSlider;
    /// <summary>
    /// 剧情增加1为ture方向
    /// </summary>
    bool PlotToIncrease = true;
    /// <summary>
    /// Lit markers with the most recent on top; ConsumeStoryline pops from here.
    /// </summary>
    Stack<GameObject> stPlotSlot = new Stack<GameObject>();
    GameObject fanfanrunner;
    private void Start()
    {
       
    }
    /// <summary>
    /// 剧情的初始化
    /// </summary>
    public void InitializePlot()
    {
        //剧情槽内物体
        for (int i = 0; i < plotMarkerObjects.Length; i++)
        {
            // Markers are named "PlotSlot_1" and "PlotSlot_2"; ConsumeStoryline parses the suffix
            // back into an array index.
            plotMarkerObjects[i] = GameObject.Find("Canvas(Clone)/Fixed/FixedForm(Clone)/PlotValue/PlotSlot_" + (i + 1)).gameObject;
            plotMarkerObjects[i].SetActive(false);
        }
        //剧情槽
        plotSlider = GameObject.Find("Canvas(Clone)/Fixed/FixedForm(Clone)/PlotValue/Scenario Panel Slider").GetComponent<Slider>();
        //翻翻跑者
        fanfanrunner = GameObject.Find("Canvas(Clone)/Fixed/FixedForm(Clone)/PlotValue/Fanfanrunner");
        fanfanrunner.SetActive(false);

        //剧情槽值
        if (PlayerPrefs.HasKey("Plot"))
        {
            fPlot = PlayerPrefs.GetFloat("Plot");
        }
        else
        {
            PlayerPrefs.SetFloat("Plot", 0);
            fPlot = PlayerPrefs.GetFloat("Plot");
        }
        //剧情槽最大值
        if (PlayerPrefs.HasKey("PlotMax"))
        {
            fPlotMax = PlayerPrefs.GetFloat("PlotMax");
        }
        else
        {
            PlayerPrefs.SetFloat("PlotMax", 10);
            fPlotMax = PlayerPrefs.GetFloat("PlotMax");
        }
        //剧情item激活
        if (PlayerPrefs.HasKey("SetPlotSlotObjects"))
        {
            // A saved index past the array is clamped to 1. Markers 0 through the index are lit
            // and pushed in order; if the last one is lit, the runner is shown and the fill is
            // forced full. For example, a saved 1 lights both markers and sets fPlot to fPlotMax.
            plotMarker = PlayerPrefs.GetInt("SetPlotSlotObjects");
            if (plotMarker >= plotMarkerObjects.Length)
            {
                plotMarker = 1;
            }
            if (plotMarker >= 0)
            {
                for (int i = 0; i < plotMarker + 1; i++)
                {
                    plotMarkerObjects[i].SetActive(true);
                    stPlotSlot.Push(plotMarkerObjects[i]);
                }
            }
            if (plotMarker >= plotMarkerObjects.Length - 1)
            {
                fanfanrunner.SetActive(true);
                fPlot = fPlotMax;
            }
        }
        else
        {
            // On first run, -1 means no marker is stored.
            PlayerPrefs.SetInt("SetPlotSlotObjects", -1);
            plotMarker = PlayerPrefs.GetInt("SetPlotSlotObjects");
        }
        PlotStorage();
    }
    /// <summary>
    /// 剧情槽的处理
    /// </summary>
    private void PlotStorage()
    {
        // maxValue is set before value so the slider does not clamp to the old maximum; both
        // values are persisted on every call.
        plotSlider.maxValue = fPlotMax;
        plotSlider.value = fPlot;
        PlayerPrefs.SetFloat("PlotMax", fPlotMax);
        PlayerPrefs.SetFloat("Plot", fPlot);
    }
    /// <summary>
    /// 剧情槽的增加
    /// </summary>
    public void AddStoryline()
    {
        // Filling stops once the last marker is lit. With a maximum of 30 and a fill of 30, the
        // next call lights a marker and, if it is not the last, resets the fill to 0 and raises
        // the maximum to 31.
        if (plotMarker < plotMarkerObjects.Length - 1)
        {

            if (PlotToIncrease)
            {
                if (fPlot + fPlotAdd <= fPlotMax)
                {
                    fPlot++;
                }
                else
                {
                    if (MarkerAdd())
                    {
                        fPlot = 0;
                        if ((fPlotMax + fPlotMaxAdd <= fPlotUpperLimit))
                        {
                            // The first full gauge at the starting maximum of 10 jumps to 30;
                            // later fills add fPlotMaxAdd, clamped to 100.
                            if (fPlotMax == 10)
                            {
                                fPlotMax += 20;
                            }
                            else
                            {
                                fPlotMax += fPlotMaxAdd;
                            }
                        }
                        else
                        {
                            fPlotMax = fPlotUpperLimit;
                        }
                    }
                }
            }
        }
        PlotStorage();
    }
    /// <summary>
    /// 激活提醒剧情的物体
    /// </summary>
    private bool MarkerAdd()
    {
        for (int i = 0; i < plotMarkerObjects.Length; i++)
        {
            if (plotMarkerObjects[i].activeInHierarchy == false)
            {
                plotMarkerObjects[i].SetActive(true);
                stPlotSlot.Push(plotMarkerObjects[i]);
                PlayerPrefs.SetInt("SetPlotSlotObjects", i);
                plotMarker++;
                if (plotMarker >= plotMarkerObjects.Length - 1)
                {
                    fanfanrunner.SetActive(true);
                }
                if (plotMarker == plotMarkerObjects.Length - 1)
                {
                    return false;
                }
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 消耗剧情槽
    /// </summary>
    public bool ConsumeStoryline(int iValue)
    {
        // Needs at least iValue stored markers (plotMarker counts from -1). If the last marker was
        // lit, the slider and fill are cleared so the gauge restarts; each loop pass pops the top
        // marker and hides it using its name suffix. The saved index is not changed here, since
        // StorageConsumption handles that.
        if (plotMarker >= iValue - 1)
        {
            if (plotMarker == plotMarkerObjects.Length - 1)
            {
                plotSlider.value = 0;
            }
            if (fanfanrunner.activeInHierarchy == true)
            {
                fanfanrunner.SetActive(false);
            }
            if (plotMarker == plotMarkerObjects.Length - 1)
            {
                fPlot = 0;
            }

            for (int i = 0; i < iValue; i++)
            {
                if (plotMarkerObjects[0].activeInHierarchy == true)
                {
                    GameObject obj = stPlotSlot.Peek();
                    string[] nameArr = obj.name.Split('_');
                    plotMarkerObjects[int.Parse(nameArr[1]) - 1].SetActive(false);
                    stPlotSlot.Pop();
                    plotMarker--;
                }
            }
            UIManager.GetInstance().ShowUIForms("StoryWindow");
            PlotStorage();
            return true;
        }
        else
        {
            return false;
        }

    }
    /// <summary>
    /// 点击剧情消耗后将储存的消耗浓缩为存储剧情槽上限1的消耗
    /// </summary>
    public void StorageConsumption()
    {
        // Lowers the saved marker index by one, with -1 as the floor.
        if (PlayerPrefs.GetInt("SetPlotSlotObjects") > -1)
        {
            PlayerPrefs.SetInt("SetPlotSlotObjects", PlayerPrefs.GetInt("SetPlotSlotObjects") - 1);
        }
        else
        {
            PlayerPrefs.SetInt("SetPlotSlotObjects", -1);
        }
    }
    /// <summary>
    /// 请查看剧情
    /// </summary>
    public int TipTheLookPlot()
    {
        // -1 when no marker is stored, otherwise the index of the last lit marker.
        return plotMarker;
    }


}
