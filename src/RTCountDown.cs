/*
 * Runs a refresh cooldown for a button. initState measures the time since a timestamp stored in
 * PlayerPrefs under TAG+"RefreshTime", then either enables the button or sets remainT to the
 * seconds left. Update counts remainT down each frame, shows it in cdTimeText as hh:mm:ss and
 * enables the button at zero. saveRefreshTime stores the current time to restart the cooldown.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using System;
using System.Globalization;
public class RTCountDown : MonoBehaviour {
	float t;
	/// <summary>
	/// Seconds left; a negative value stops Update from counting.
	/// </summary>
	float remainT;
	public Button cdBtn;
	public CanvasGroup cg;
	public Text cdTimeText;

	public int refreshDuration=1200;

	public string TAG="upoadData";
	// Use this for initialization
	void Start () {
	}

	public void initState()
	{
		//一次刷新冷却时间20min  1200s
		if (refreshDuration <=0)//免费刷新
		{
			return;
		}

		string refreshTime=PlayerPrefs.GetString(TAG+"RefreshTime", "19700101000000");


		DateTime refreshDate=PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
		if(refreshTime.Length>0)
			DateTime.TryParseExact(refreshTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out refreshDate);
		
		DateTime dateTimeNow=PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();

		TimeSpan ts=dateTimeNow.Subtract(refreshDate);

		if(ts.TotalSeconds>=refreshDuration)
		{
			refreshBtnState(true);
			remainT=-1;
		}else{
			refreshBtnState(false);
			// E.g. a 1200 s duration with 300 s elapsed leaves 900 s.
			int remainSec=(refreshDuration-(int)ts.TotalSeconds);
			remainT=remainSec;
		}
	}
	// Update is called once per frame
	void Update () {
		if (remainT<0)
		{
			return;
		}
		remainT-=Time.deltaTime;
		// E.g. remainT 3725.4 truncates to 3725, giving hour 1, minute 2 and second 5, shown as
		// 01:02:05.
		int hour=((int)remainT)/3600;
		int minute=((int)remainT)%3600/60;
		int second=((int)remainT)%60;
		string timeStr = ""+(hour<10?"0":"")+ hour+":"+(minute<10?"0":"")+ minute+":"+(second<10?"0":"")+second;
		if(cdTimeText!=null)
		{
			cdTimeText.text=timeStr;
		}

		if(remainT<=0)
		{
			refreshBtnState(true);
		}
	}

	public void refreshBtnState(bool showBtn)
	{
		// Without cdTimeText nothing changes, including the button.
		if(cdTimeText!=null)
		{
			if(showBtn)
			{
				if (cg!=null)
				{
					cg.alpha=1;
				}
				cdBtn.enabled=true;
				cdTimeText.text=string.Empty;
			}else{
				if (cg!=null)
				{
					cg.alpha=0.5f;
				}
				cdBtn.enabled=false;
				cdTimeText.text=string.Empty;
			}
		}
	}

	public void saveRefreshTime()
	{
		string currDate = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMddHHmmss");

		string refreshTime=PlayerPrefs.GetString(TAG+"RefreshTime", "19700101000000");
		DateTime refreshDate = System.DateTime.ParseExact(refreshTime, "yyyyMMddHHmmss",CultureInfo.CurrentCulture);
		DateTime dateTimeNow= PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();;

		TimeSpan ts=dateTimeNow.Subtract(refreshDate);

		int mod =refreshDuration>0?((int)ts.TotalSeconds)%refreshDuration:0;

		if(mod<0)
			mod=0;
		int remainSec=refreshDuration-mod;

		remainT=remainSec;

		PlayerPrefs.SetString(TAG+"RefreshTime",currDate);
		remainT=SDConstants.knightsRefreshSeconds;
	}

}
