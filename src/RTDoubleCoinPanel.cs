using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The double-coin offer: once bought (through the store, or an ad on the ads-only channel) coin
/// income is doubled for 24 hours, 10 minutes on the ads-only channel; SDDataManager.getDoubleCoinRatio
/// applies the rule from settingData.doubleCoinState and doubleCoinStartTime. While the bonus runs
/// the panel counts the time left down and hides the buy button.
/// </summary>
public class RTDoubleCoinPanel : MonoBehaviour
{
	public Transform buyBtn;

	public Transform activeSign;

	public Text cdTimeText;

	private float remainT = -1f;

	private void Start()
	{
	}

	public void initDoubleCoinPanel()
	{
		// getDoubleCoinRatio also clears an expired bonus.
		if (PersistentSingleton<SDDataManager>.Instance.getDoubleCoinRatio() > 1)
		{
			DateTime startTime = DateTime.ParseExact(PersistentSingleton<SDDataManager>.Instance.settingData.doubleCoinStartTime, "yyyyMMddHHmmss", CultureInfo.CurrentCulture);
			TimeSpan ts = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime() - startTime;
			this.remainT = (float)(this.getDoubleCoinDuration() - ts.TotalSeconds);
			this.buyBtn.gameObject.SetActive(false);
			this.activeSign.gameObject.SetActive(true);
			this.refreshCDTimeText();
		}
		else
		{
			this.remainT = -1f;
			this.buyBtn.gameObject.SetActive(true);
			this.activeSign.gameObject.SetActive(false);
			this.cdTimeText.text = string.Empty;
		}
	}

	/// <summary>
	/// Starts the bonus period now; a purchase while a period runs starts a fresh one.
	/// </summary>
	public void buyDoubleCoinSuccess()
	{
		PersistentSingleton<SDDataManager>.Instance.settingData.doubleCoinState = 1;
		PersistentSingleton<SDDataManager>.Instance.settingData.doubleCoinStartTime = PersistentSingleton<SDDataManager>.Instance.getMyCurrTime().ToString("yyyyMMddHHmmss");
		SLPopoutController.CreatePopoutMessage(SDGameManager.T("PurchaseSuccess"), 901, null);
		this.initDoubleCoinPanel();
	}

	private void Update()
	{
		if (this.remainT < 0f)
		{
			return;
		}
		this.remainT -= Time.deltaTime;
		if (this.remainT <= 0f)
		{
			this.initDoubleCoinPanel();
			return;
		}
		this.refreshCDTimeText();
	}

	/// <summary>
	/// The same periods as getDoubleCoinRatio.
	/// </summary>
	private int getDoubleCoinDuration()
	{
		if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.ADSONLY)
		{
			return 600;
		}
		return 86400;
	}

	private void refreshCDTimeText()
	{
		int t = Mathf.Max(0, (int)this.remainT);
		int h = t / 3600;
		int m = t % 3600 / 60;
		int s = t % 60;
		this.cdTimeText.text = h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");
	}
}
