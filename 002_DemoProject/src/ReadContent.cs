/*
 * Pages through letters stored in numbered tables "web_content1", "web_content2" and so on, read
 * by FileHandler.OnReadResExcel. Each row's content, name and timer fill three texts. Start
 * restores the table and row from PlayerPrefs. ReadLetter_Left moves forward and ReadLetter_Right
 * moves back, crossing into the next or previous table at either end; both move only while
 * LookAtTheLetterPanel.PastRecordsBool is set. Each shown row is saved, and its timer sets the
 * season, year and month, which are stored and broadcast.
 */
using DemoProject;
using RoomUnit;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReadContent : MonoBehaviour
{
    /// <summary>
    /// Row index into contents, kept within 0.._MaxPageNnumber-1.
    /// </summary>
    private int _pageNnumber;
    private int _MaxPageNnumber;
    /// <summary>
    /// Number of the current table, starting at 1.
    /// </summary>
    private int fileNumber = 1;

    private int _historyLargest_pageNnumber;
    private int _historyLargest_fileNumber;

    private List<ExcelConfig> contents;
    /// <summary>
    /// Static flag read by Recycle.InputStart. It is set false when forward paging hits the last
    /// table, which stops new pages from being filled; any later paging call sets it true again.
    /// </summary>
    public static bool lookRead = true;
    public Text[] contentTexts;

    private DemoProject.ReadOtherPlayerLetter _readOtherPlayerLetter;

    private void Awake()
    {
        _readOtherPlayerLetter = Singleton<DemoProject.ReadOtherPlayerLetter>.Instance;
    }

    void Start()
    {
        PlayerPrefsReadLetter();
    }

    // 上翻按钮
    public void ReadLetter_Left()
    {
        if (LookAtTheLetterPanel.PastRecordsBool)
        {
            // On the last row, a missing next table ends paging. For example, on row 4 of a 5-row
            // "web_content1" with no "web_content2", the end prompt shows and the position stays.
            if (_pageNnumber + 1 >= _MaxPageNnumber)
            {
                if (FileHandler.OnReadResExcel("web_content" + (fileNumber+1).ToString()) == null)
                {
                    EndPrompt();
                    lookRead = false;
                    return;
                }
            }
            lookRead = true;
            
            if (_pageNnumber + 1 < _MaxPageNnumber)
            {
                _pageNnumber++;
            }
            else
            {
                fileNumber++;
                contents = FileHandler.OnReadResExcel("web_content" + (fileNumber).ToString());
                _MaxPageNnumber = contents.Count;
                _pageNnumber = 0;
            }
            OnContent(_pageNnumber);
        }
        else
        {
            lookRead = true;
        }
    }

    // 下翻按钮
    public void ReadLetter_Right()
    {
        if (LookAtTheLetterPanel.PastRecordsBool)
        {
            lookRead = true;
            // At row 0 of table 1 there is nothing earlier, so the start prompt replaces the page.
            if (_pageNnumber - 1 < 0 && fileNumber - 1 < 1)
            {
                InitialPrompt();
                return;
            }
            
            // Steps back down to page 0 before moving to the previous file.
            if (_pageNnumber - 1 >= 0)
            {
                _pageNnumber--;
            }
            else
            {   
                if (fileNumber-1 >= 1)
                {
                    fileNumber--;

                    // Going back from row 0 of table 2 loads table 1 and shows its last row.
                    contents = FileHandler.OnReadResExcel("web_content" + (fileNumber).ToString());
                    if (contents != null)
                    {
                        _MaxPageNnumber = contents.Count;
                        _pageNnumber = _MaxPageNnumber - 1;
                    }
                    else
                    {
                        InitialPrompt();
                        return;
                    }
                }
                else
                {
                    InitialPrompt();
                    return;
                }
                
            }
            OnContent(_pageNnumber);
        }
        else
        {
            lookRead = true;
        }
    }

    //初始化提示
    private void InitialPrompt()
    {
        contentTexts[0].text = "这是起始页，请点击送信！";
        contentTexts[1].text = string.Empty;
        contentTexts[2].text = string.Empty;
    }

    //最终文本提示
    private void EndPrompt()
    {
        contentTexts[0].text = "您已看完目前版本的全部信件，敬请期待后续！";
        contentTexts[1].text = string.Empty;
        contentTexts[2].text = string.Empty;
    }

    /// <summary>
    /// The argument is overwritten. Each ReadLetter_PreviousPage method returns one field of the
    /// current row, and Recycle reads them before paging forward.
    /// </summary>
    public string ReadLetter_PreviousPage_1(string content)
    {
        content = contents[_pageNnumber].content.ToString();
        return content;
    }

    public string ReadLetter_PreviousPage_2(string content)
    {
        content = contents[_pageNnumber].name.ToString();
        return content;
    }

    public string ReadLetter_PreviousPage_3(string content)
    {
        content = contents[_pageNnumber].timer.ToString();
        return content;
    }

    /// <summary>
    /// Shows row value, updates the season from the current row and saves the position for the next
    /// Start.
    /// </summary>
    private void OnContent(int value)
    {
        contentTexts[0].text = contents[value].content.ToString();
        contentTexts[1].text = contents[value].name.ToString();
        contentTexts[2].text = contents[value].timer.ToString();
        DateUpdate();

        PlayerPrefs.SetInt("_PageNnumber", _pageNnumber);
        PlayerPrefs.SetInt("FileNumber", fileNumber);
    }

    //玩家本地缓存
    private void PlayerPrefsReadLetter()
    {
        if (PlayerPrefs.HasKey("_PageNnumber"))
        {
            _pageNnumber = PlayerPrefs.GetInt("_PageNnumber");
        }
        else
        {
            PlayerPrefs.SetInt("_PageNnumber", 0);
            _pageNnumber = PlayerPrefs.GetInt("_PageNnumber");
        }
        //坑，注意文件名
        if (PlayerPrefs.HasKey("FileNumber"))
        {
            fileNumber = PlayerPrefs.GetInt("FileNumber");
            // If the saved file number no longer exists, search downward for the nearest file that
            // does and start there at page 0; the page count, history and page below are then set
            // for that file.
            contents = FileHandler.OnReadResExcel("web_content" + fileNumber.ToString());
            if(contents == null)
            {
                for(int i = fileNumber; i > 0; i--)
                {
                    contents = FileHandler.OnReadResExcel("web_content" + (i).ToString());
                    if(contents != null)
                    {
                        fileNumber = i;
                        _pageNnumber = 0;
                        break;
                    }
                }
            }
        }
        else
        {
            PlayerPrefs.SetInt("FileNumber", 1);
            fileNumber = PlayerPrefs.GetInt("FileNumber");
        }

        //注意文件名
        contents = FileHandler.OnReadResExcel("web_content" + fileNumber.ToString());
        // The saved row is clamped to this table: a saved row 7 in a 5-row table becomes 4.
        _MaxPageNnumber = contents.Count;
        if (_pageNnumber > _MaxPageNnumber-1)
        {
            _pageNnumber = _MaxPageNnumber - 1;
        }

        //__历史记录最大值__
        if (PlayerPrefs.HasKey("_HistoryLargest_pageNnumber"))
        {
            _historyLargest_pageNnumber = PlayerPrefs.GetInt("_HistoryLargest_pageNnumber");
        }
        else
        {
            PlayerPrefs.SetInt("_HistoryLargest_pageNnumber", 0);
            _historyLargest_pageNnumber = PlayerPrefs.GetInt("_HistoryLargest_pageNnumber");
        }

        if (PlayerPrefs.HasKey("_HistoryLargest_fileNumber"))
        {
            _historyLargest_fileNumber = PlayerPrefs.GetInt("_HistoryLargest_fileNumber");
        }
        else
        {
            PlayerPrefs.SetInt("_HistoryLargest_fileNumber", 0);
            _historyLargest_fileNumber = PlayerPrefs.GetInt("_HistoryLargest_fileNumber");
        }

        OnContent(_pageNnumber);

    }


    //Season状态活动
    private void DateUpdate()
    {
        if (contents != null)
        {
            // timer is read as dash-separated, year first and a two-digit month second;
            // "yyyy-05-..." gives month "05" and season 1. A timer without a dash throws
            // IndexOutOfRangeException, and an unmatched month leaves season 0.
            string month = contents[_pageNnumber].timer.Split('-')[1];
            int season = 0;
            // Seasons run in three-month blocks from February: 02–04 → 0, 05–07 → 1, 08–10 → 2,
            // 11–01 → 3.
            switch (month)
            {
                case "02":
                case "03":
                case "04": season = 0; break;
                case "05":
                case "06":
                case "07": season = 1; break;
                case "08":
                case "09":
                case "10": season = 2; break;
                case "11":
                case "12":
                case "01": season = 3; break;
            }
            PlayerPrefs.SetInt("Season", season);
            // Year comes from the page shown, like the month.
            PlayerPrefs.SetString("Year", contents[_pageNnumber].timer.Split('-')[0]);
            PlayerPrefs.SetString("Month", month);
            Singleton<EventManager>.Instance.DispatchEvent("season", new UnitEventClass<int>().SetValue(season));
            Singleton<EventManager>.Instance.DispatchEvent("CalendaryUnit", new UnitEventClass<string>().SetValue(month));
        }
    }

    void Update()
    {

        // Runs every frame on the ReadOtherPlayerLetter singleton cached in Awake.
        _readOtherPlayerLetter.CheckSendTimdOut();
    }

}
