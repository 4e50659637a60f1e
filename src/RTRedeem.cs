/*
 * Runs the redeem-code panel. Built-in codes are checked locally against one-time flags in
 * settingData and grant 50 gems. Any other code is passed to the Android activity's checkRedeem
 * while a loading panel shows. The result handlers hide the loading panel and then either grant
 * gems (100 from CheckRedeemSuccess, 50 from the local path) or set a failure label and show a
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTRedeem : MonoBehaviour
{
	public Transform redeemPanel;
	public Transform LoadingPanel;
	public Text text;
	public InputField inputField;
	private AndroidJavaObject m_ANObj;

	public void showRedeemPanel()
	{
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(redeemPanel);
	}

	public void hideRedeemPanel()
	{
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(redeemPanel);
	}

    public void redeemBtnTapped()
	{
		// The first built-in code depends on the channel. checkZalrelixRedeem repeats the same
		// selection, so both must change together.
		string str = "zalrelix2019111";
        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
        {
            str = "sjqst888";
        }
        // Codes are matched exactly, so case and surrounding spaces count.
        if (inputField.text == str || inputField.text == "taptaphappynewyear" || inputField.text == "zalrelixgamescool" || inputField.text == "lemon2019gogogo11")
		{
			checkZalrelixRedeem(inputField.text);
		}
		else
		{
			// If the activity cannot be obtained, no loading panel or message appears.
			if (InitIPA()) 
			{
				showLoading();
				m_ANObj.Call("checkRedeem", "infiniteknight", inputField.text);
				Debug.Log("Dana showRedeemView processing:" + inputField.text);
			}
		}	
	}

	public void checkZalrelixRedeem(string code)
	{
		string str = "zalrelix2019111";
        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
        {
            str = "sjqst888";
        }
		
		// Both channel variants of the first code share the Redeemzalrelix2019111 flag. A code
		// matching no branch leaves hasBeenUsed false and still grants 50 gems.
		bool hasBeenUsed = false;
        if (code == str)
        {
			if(PersistentSingleton<SDDataManager>.Instance.settingData.Redeemzalrelix2019111 == 1)
			{
				hasBeenUsed = true;
			}
            else
            {
                PersistentSingleton<SDDataManager>.Instance.settingData.Redeemzalrelix2019111 = 1;
            }
        }
        else if (code == "taptaphappynewyear")
        {
			if(PersistentSingleton<SDDataManager>.Instance.settingData.Redeemtaptaphappynewyear == 1)
			{
				hasBeenUsed = true;
			}
            else
            {
                PersistentSingleton<SDDataManager>.Instance.settingData.Redeemtaptaphappynewyear = 1;
            }
        }
        else if (code == "zalrelixgamescool")
        {
			if(PersistentSingleton<SDDataManager>.Instance.settingData.Redeemzalrelixgamescool == 1)
			{
				hasBeenUsed = true;
			}
            else
            {
                PersistentSingleton<SDDataManager>.Instance.settingData.Redeemzalrelixgamescool = 1;
            }
        }
        else if (code == "lemon2019gogogo11")
        {
            if (PersistentSingleton<SDDataManager>.Instance.settingData.Redeemlemon2019gogogo11 == 1)
            {
                hasBeenUsed = true;
            }
            else
            {
                PersistentSingleton<SDDataManager>.Instance.settingData.Redeemlemon2019gogogo11 = 1;
            }
        }
		

		// Result code "2" tells CheckRedeemFailWithResultCode that the code was already used.
		if(hasBeenUsed)
		{
			CheckRedeemFailWithResultCode("2");
		}
		else
		{
			CheckRedeemSuccessGem50("");
		}
	}

	public void showLoading()
	{
		LoadingPanel.gameObject.SetActive(true);
		// Hides the panel after 10 s if no result handler has run. Each call schedules another
		// hide.
		Invoke("hideLoading", 10f);
	}

	public void hideLoading()
	{
		LoadingPanel.gameObject.SetActive(false);
	}

	public void CheckRedeemSuccess(string str)
	{
		Debug.Log("Dana CheckRedeemSuccess");
		hideLoading();
		text.text = "兑换成功";
		getGem(100);
	}

	public void CheckRedeemSuccessGem50(string str)
	{
		Debug.Log("Dana CheckRedeemSuccess");
		hideLoading();
		text.text = "兑换成功";
		getGem(50);
	}

	public void getGem(int num)
	{
		Debug.Log("dana==get Gem:"+num);

		// The popup shows the amount appended to the colored prefix, and ChangeGem then adds the
		// same amount.
		string contentStr = "<color=#FFFFFF>②</color>" + num;
		SLPopoutController.CreateGemRewardsPopoutAlert(SDGameManager.T("YouGetRewards"), contentStr, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "Windows/PopoutGemRewardConfirmCon");
		
		PersistentSingleton<SDDataManager>.Instance.ChangeGem(num);
	}

	public void CheckRedeemFailWithResultCode(string resultCode)
	{
		Debug.Log("Dana CheckRedeemFailWithResultCode:" + resultCode);
		hideLoading();
		// "2" shows the RedeemUsed message. Any other code shows RedeemFail and includes the code
		// text in the label.
		if(resultCode == "2")
		{
			text.text = "该兑换码已经兑换过";
			string message = SDGameManager.T("RedeemUsed");
			SLPopoutController.CreatePopoutMessage(message, 901, null);			
		}
		else
		{
			text.text = "兑换失败：" + resultCode;
			string message = SDGameManager.T("RedeemFail");
			SLPopoutController.CreatePopoutMessage(message, 901, null);
		}
	}

	public void CheckRedeemFail(string str)
	{
		Debug.Log("Dana CheckRedeemFail");
		hideLoading();
		text.text = "兑换失败";
		string message = SDGameManager.T("RedeemFail");
		SLPopoutController.CreatePopoutMessage(message, 901, null);
	}

	private bool InitIPA() 
	{
				// Same lazy lookup as the back controller's InitGP: the activity is cached after
				// the first success, and a failure or null returns false so a later tap retries.
				if (m_ANObj == null) 
				{
					try 
					{
						Debug.Log("Dana Init IPA......");
						AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
						m_ANObj = up.GetStatic<AndroidJavaObject>("currentActivity");
					} 
					catch
					{
						Debug.Log("Dana Init IPA Fail");
						return false;
					}

				}

				if (m_ANObj == null)
				{
					Debug.Log("Dana Init IPA Not Found");
					return false;
				}

		return true;
	}
}
