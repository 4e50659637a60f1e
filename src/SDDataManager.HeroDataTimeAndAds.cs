/*
 * Handles daily-reward timing, rewarded-ad unit choice, a network clock check, rare badges on hero
 * icons and the double-coin multiplier for the data manager. The time checks read the clock
 * through getMyCurrTime and keep their state in settingData as text: a yyyyMMdd day for the daily
 * reward, and a yyyyMMddHHmmss start plus a state flag for double coins. CompareGameTime runs
 * CompareTime as a coroutine that only warns and saves nothing. ROHeroData is a plain stat record
 * whose stats all default to 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;	
using I2.Loc;
using UnityEngine.Assertions;


//-- Data manager class. It manage all of the game data.
public partial class SDDataManager : PersistentSingleton<SDDataManager>
{
	//================== DATA MANAGE ================
	public class ROHeroData
	{
		public int heroid;
		public bool canEquipTwoStones = false;
		public bool isMale;

		//-- Attribute
		public int starNum = 1;
		// hp 
		public Number hp = new Number("1"); 

		// 攻擊力
		public Number str = new Number("1");
		
		// 防禦力
		public int def = 1;

		// 速度
		public int speed = 1;
		
		// 暴擊
		public int cri = 1;

		// 暴擊傷害
		public int criDmg = 1;

		// 閃避
		public int dodge = 1;

		// 受到傷害
		public int dmgReduction = 1;

		// 反彈傷害
		public int dmgReflection = 1;

		// 金幣獲得
		public Number goldRate = new Number("1");

		// 魔法傷害
		public Number mgDamage = new Number("1");

		// 魔法命中
		public int mgRate = 1;

		// 魔力
		public Number mp = new Number("1");

		// 回血 %
		public Number hpRegenPerTurn = new Number("1");

		public string name = "NoMan";
	}


	public void SaveSubscribedDailyRewardTime()
	{
		// Only the day is kept, so the hour of the claim doesn't matter to later checks.
		string timeNow = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
		PersistentSingleton<SDDataManager>.Instance.settingData.lastSubscribedDailyRewardTime = timeNow;
	}


	/// <summary>
	/// True for the first call on a new day, or when nothing is saved yet, and it records today at
	/// once, so any later call that same day gets false. The day is compared as text, so a clock
	/// moved backward also counts as a new day.
	/// </summary>
	public bool GetDaysSinceLastDailyReward()
	{
		string dateStr = PersistentSingleton<SDDataManager>.Instance.settingData.lastSubscribedDailyRewardTime;
		string timeNow = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMdd");
		if(timeNow != dateStr)
		{
			DateTime dateTimeSaved = DateTime.Now;
			if (dateStr.Length>0) 
			{
				DateTime.TryParseExact(dateStr,"yyyyMMdd",CultureInfo.CurrentCulture,DateTimeStyles.None,out dateTimeSaved);
			}

			SaveSubscribedDailyRewardTime();

			return true;
		}

		return false;
	}

    public string GetLedouAdsUnitByType(SDConstants.AdsRewardType type)
    {
		string unit = "YOUR_ADS_UNIT_ID_0";
        // Any type not matched below keeps this _1 unit.
        unit = "YOUR_ADS_UNIT_ID_1";

		if(type == SDConstants.AdsRewardType.DAILYREWARD)
		{
            unit = "YOUR_ADS_UNIT_ID_2";
		}
		else if(type == SDConstants.AdsRewardType.DOUBLECOIN)
		{
            unit = "YOUR_ADS_UNIT_ID_1";			
		}
		else if(type == SDConstants.AdsRewardType.COIN500)
		{
            unit = "YOUR_ADS_UNIT_ID_1";			
		}
		else if(type == SDConstants.AdsRewardType.Gem5)
		{
            unit = "YOUR_ADS_UNIT_ID_1";			
		}
		else if(type == SDConstants.AdsRewardType.Gem10)
		{
            unit = "YOUR_ADS_UNIT_ID_1";			
        }
        else if (type == SDConstants.AdsRewardType.KnightsRefresh)
        {
            unit = "YOUR_ADS_UNIT_ID_2";
        }
        else if (type == SDConstants.AdsRewardType.GoodsRefresh)
        {
            unit = "YOUR_ADS_UNIT_ID_2";
        }
        else if (type == SDConstants.AdsRewardType.RandomEquip)
        {
            unit = "YOUR_ADS_UNIT_ID_2";
        }
        else if (type == SDConstants.AdsRewardType.FreeCoin )
        {
            unit = "YOUR_ADS_UNIT_ID_1";
        }
        else if (type == SDConstants.AdsRewardType.UpgadeEquip)
        {
            unit = "YOUR_ADS_UNIT_ID_2";
        }
		return unit;
    }

	public DateTime GetDeviceStartTime()
	{
		return DateTime.Now;
	}

	//-- 每次遊戲進來的時間做比對
	public void CompareGameTime()
	{
		// The coroutine needs this component's GameObject to be active to run.
		StartCoroutine(CompareTime());	
	}

	public IEnumerator CompareTime()
	{
		var www = new WWW(timeURL);
		while(!www.isDone)
		{
			yield return www;
		}
		// Needs the 19 characters of "yyyy-MM-dd HH:mm:ss"; a shorter or empty reply skips the
		// check. ParseExact throws if those characters don't match the pattern.
		if(www.text.Length>18)
		{
			string dateNetTime = www.text.Substring(0,19);
			DateTime dateTimetNetTime = DateTime.ParseExact(dateNetTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

			DateTime dateTimeLocal =  PersistentSingleton<SDDataManager>.Instance.getMyCurrTime();
			// Positive when the device is ahead of the server; the server time gets no time-zone
			// conversion before the comparison.
			TimeSpan ts = dateTimeLocal.Subtract(dateTimetNetTime);
			Debug.Log("Robin nettime:"+dateTimetNetTime.ToString()+" compare:"+ts.TotalSeconds);

			// 本地時間與服務器時間相差超過 10min
			if(ts.TotalSeconds>=600 || ts.TotalSeconds<=-600)
			{
                // E.g. a device 660 s ahead passes the 600 s limit and shows the alert; 540 s in
                // either direction passes quietly.
                string strMessage = SDGameManager.T("检测到本地时间异常，可能会对游戏造成问题。");
                SLPopoutController.CreatePopoutAlert(string.Empty, strMessage, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage);
			}
		}
	}

	//================== TOOLS ======================
	
	public void addRareKnightTag(Image iconImg,int heroId,float scale=1.0f)
	{
		// Looked up by name, so the badge is created once per icon and reused on later calls.
		if(iconImg.transform.Find("RareTag")==null)
		{
			GameObject rareTag=new GameObject();
			rareTag.name="RareTag";
			Image img = rareTag.AddComponent<Image>();
			img.preserveAspect=true;
			img.raycastTarget=false;
			// Width stays 36 while height scales: scale 0.5 gives 36 x 16.5.
			rareTag.GetComponent<RectTransform>().sizeDelta=new Vector2(36.0f,33.0f*scale);
			rareTag.transform.SetParent(iconImg.transform);
			rareTag.transform.localPosition = new Vector3(0,8.5f,0);	
			rareTag.transform.localScale=Vector3.one;
		}

		Image rareTagImg=iconImg.transform.Find("RareTag").GetComponent<Image>();
		// Ids 10000001 to 10000005 get a careerRareTagSps sprite chosen by language (index 2
		// English, 1 Simplified Chinese, 3 Traditional Chinese, otherwise left unchanged); all
		// other ids get index 0.
		if (rareTagImg!=null && heroId>=10000001 && heroId<=10000005) 
		{
			rareTagImg.GetComponent<RectTransform>().sizeDelta=new Vector2(36.0f,33.0f*scale);
			if (I2.Loc.LocalizationManager.CurrentLanguage == "English") {
				rareTagImg.sprite=PersistentSingleton<SLEffectManager>.Instance.careerRareTagSps[2];
			} else if (I2.Loc.LocalizationManager.CurrentLanguage == "Chinese (Simplified)") {
				rareTagImg.sprite=PersistentSingleton<SLEffectManager>.Instance.careerRareTagSps[1];
			} else if (I2.Loc.LocalizationManager.CurrentLanguage == "Chinese (Traditional)") {
				rareTagImg.sprite=PersistentSingleton<SLEffectManager>.Instance.careerRareTagSps[3];
			}
		} 
		else if(rareTagImg!=null)
		{
			rareTagImg.sprite=PersistentSingleton<SLEffectManager>.Instance.careerRareTagSps[0];
		}

	}
	// if using correct time
	public DateTime getMyCurrTime()
	{
		return DateTime.Now;
	}
	
	//-- 取得雙倍金錢的比例
	public int getDoubleCoinRatio()
	{
		if(PersistentSingleton<SDDataManager>.Instance.settingData.doubleCoinState==1)
		{
			// Window is 86400 s (24 h), or 600 s on the ADSONLY channel.
			int outOfTime = 86400;
			if(PersistentSingleton<SDGameManager>.Instance.channelType==SDConstants.ChannelType.ADSONLY)
			{
				outOfTime = 600;
			}
			string dataSavedTimeStr = PersistentSingleton<SDDataManager>.Instance.settingData.doubleCoinStartTime;
			// Throws if the state is 1 but the saved start isn't in yyyyMMddHHmmss form.
			DateTime dateTimeSaved = DateTime.ParseExact(dataSavedTimeStr, "yyyyMMddHHmmss", CultureInfo.CurrentCulture);
			TimeSpan ts = (PersistentSingleton<SDDataManager>.Instance.getMyCurrTime()-dateTimeSaved);
			// Expiry happens only when this is called: 700 s after start on ADSONLY clears the
			// state and returns 1, while on other channels it still returns 2. A clock set before
			// the start also returns 2.
			if(ts.TotalSeconds>=outOfTime)
			{
				PersistentSingleton<SDDataManager>.Instance.settingData.doubleCoinState = 0;
				return 1;
			}
			else
			{
				return 2;
			}
		}
		return 1;
	}    
}
