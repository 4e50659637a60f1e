/*
 * Checks the device clock against network time. CompareTime fetches a time string from timeURL,
 * compares it with the device's UTC clock shifted to UTC+8, and leaves the verdict in flag.
 * checkRealNetTime clears flag and starts the check. Test waits for the check to finish and shows
 * the warning when flag is still false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
using static SLPopoutController;

public class RTTimeManager : PersistentSingleton<RTTimeManager>
{
    public string timeURL = "http://quan.suning.com/getSysTime.do";
    /// <summary>
    /// True only after a completed check found the clocks within 60 seconds; a failed request or
    /// parse leaves it false.
    /// </summary>
    public bool flag = false;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    /// <summary>
    /// 检测真实网络时间
    /// </summary>
    public void checkRealNetTime(bool showMsg = false)
    {
        flag = false;
        StartCoroutine(CompareTime(showMsg));
    }

    /// <summary>
    /// 比较时间
    /// </summary>
    public IEnumerator CompareTime(bool showMsg)
    {
        Debug.Log("Pelnolix CompareTime:"+transform.name+":"+showMsg);
        WWW www = new WWW(timeURL);
        while (!www.isDone)
        {
            yield return www;
        }
        try
        {
            if (www != null)
            {
                if(www.text != null)
                {
                    if (www.text.Length > 18)
                    {
                        string responseText = www.text;
// 输出结果 {"sysTime1":"2017-10-30 11:11:10","success":true,"sysTime2":"2017-10-30 11:11:10"}
                        string[] sResults = responseText.Split('"');
                        // Splitting the reply on quotes puts the first time value at index 3,
                        // after the opening brace, its key and the colon; shorter splits are
                        // skipped.
                        if (sResults != null && sResults.Length > 3)
                        {
                            string timeStr = sResults[3];
                            DateTime netTime = DateTime.ParseExact(timeStr, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                            // 转换成北京时间（UTC+8）
                            DateTime utcCurrTime = DateTime.UtcNow.AddHours(8);
                            TimeSpan datess = utcCurrTime.Subtract(netTime);
                            Debug.Log("Pelnolix nettime:" + netTime.ToString() + " compare utcCurrTime:" + utcCurrTime.ToString());
                            // The window is open at both ends: a 59 s difference passes, while
                            // exactly 60 s either way counts as a wrong clock.
                            if (datess.TotalSeconds >= 60 || datess.TotalSeconds <= -60)
                            {
                                flag = false;
                                if (showMsg)
                                {
                                   popMsg();
                                }
                            }
                            else
                            { 
                                flag = true;
                            }
                        }
                    }
                }

            }
        }
        catch (Exception e)
        {
            Debug.Log("PelnolixException:"+e);
        }
    }

    public void popMsg()
    {
        string content = SDGameManager.T("检测到本地时间异常，可能会对游戏造成问题。");
        CreatePopoutAlert(string.Empty, content, 901, true, PopoutWindowAlertType.ConfrimMessage);
    }

    public void Test()
    {
        StartCoroutine(TestCheck());
    }

    private IEnumerator TestCheck()
    {
        RTTimeManager inst = PersistentSingleton<RTTimeManager>.Instance;
        inst.flag = false;
        // Yielding the started coroutine waits for the full check, and passing false for showMsg
        // makes the popup below the only one shown.
        yield return inst.StartCoroutine(inst.CompareTime(false));

        if(!inst.flag)
        {
            inst.popMsg();
            yield break;
        }
    }
}
