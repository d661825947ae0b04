/*
 * Sits on a pooled letter page whose parent holds ReadContent, found in Start. When both
 * PastRecordsBool and ReadContent.lookRead are set, InputStart copies the current row into tests
 * and pages ReadContent forward; otherwise it clears the texts. RecycleObj hands this object back
 * to ObjectPool.
 */
using DemoProject;
using UnityEngine;
using UnityEngine.UI;

public class Recycle : MonoBehaviour
{

    public Text[] tests;
    ReadContent readContent;
    void Start()
    {
        readContent = transform.parent.GetComponent<ReadContent>();
    }

    void Update()
    {
        
    }

    /// <summary>
    /// 回收的方法
    /// </summary>
    public void RecycleObj()
    {
        ObjectPool.GetInstance().RecycleObj(gameObject);
    }

    //回顾列表新增Text内容
    public void InputStart()
    {
        if (LookAtTheLetterPanel.PastRecordsBool && ReadContent.lookRead)
        {
            // tests holds content, timer and name, in that order.
            tests[0].text = readContent.ReadLetter_PreviousPage_1(string.Empty);
            tests[1].text = readContent.ReadLetter_PreviousPage_3(string.Empty);
            tests[2].text = readContent.ReadLetter_PreviousPage_2(string.Empty);
            readContent.ReadLetter_Left();
        }
        else
        {
            tests[0].text = string.Empty;
            tests[1].text = string.Empty;
            tests[2].text = string.Empty;
        }
    }
   
    private void OnEnable()
    {
        
    }
}
