/*
 * Decides when to ask for a rating. checkIfShowRate returns early for the official-version flag
 * and for three channels, then shows a rate popup if checkRateState reports a milestone battle
 * count and no earlier answer. Confirming opens the store page only on the TAPTAP channel, and
 * cancelling offers a feedback mail. Both answers set InfiniteKniightRateState to 1, which stops
 * later prompts while it stays 1.
 */
using UnityEngine;

public class RTRateController : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// Skips the prompt for the official Prironor build and for the ADSONLY, OFFICIAL and OBMELIO
	/// channels.
	/// </summary>
	public void checkIfShowRate()
	{
		if(PersistentSingleton<SDGameManager>.Instance.isOfficialPrironorVersion)
			return;

		if(PersistentSingleton<SDGameManager>.Instance.channelType==SDConstants.ChannelType.ADSONLY
			||PersistentSingleton<SDGameManager>.Instance.channelType==SDConstants.ChannelType.OFFICIAL
			||PersistentSingleton<SDGameManager>.Instance.channelType==SDConstants.ChannelType.OBMELIO)
			return;//官方,广告渠道无需评价
		if (checkRateState())
		{
			string msgContent=SDGameManager.T("RATE_CONTENT");

            SLPopoutController.RatePopout(string.Empty, msgContent, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (SLPopoutController controller, SLPopoutController.PopoutWindowAlertActionType actionType) =>
			{
				// Cancel marks the prompt answered before offering feedback, so declining the
				// feedback popup still ends the prompts.
				if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
				{
					//do something when confirm tapped
					goToRate();
				}
				else if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnCancel)
				{
					//do something when cancel tapped
					PersistentSingleton<SDDataManager>.Instance.settingData.InfiniteKniightRateState=1;
					string feedbackContent =SDGameManager.T("RATE_FEEDBACK_CONTENT");
					SLPopoutController.FeedbackPopout(string.Empty, feedbackContent, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, (SLPopoutController feedbackController, SLPopoutController.PopoutWindowAlertActionType feedbackActionType) => {
						if (feedbackActionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
						{
							//do something when confirm tapped
							goToSendFeedBack();
						}
					}, "con");
				}
			}, "con");
		}
	}

	public void goToRate(){
		// Marked answered before the channel check, so on channels other than TAPTAP confirming
		// ends the prompts without opening anything.
		PersistentSingleton<SDDataManager>.Instance.settingData.InfiniteKniightRateState=1;
		if(PersistentSingleton<SDGameManager>.Instance.channelType==SDConstants.ChannelType.TAPTAP)
		{
			Application.OpenURL("https://www.taptap.com/app/144794");
		}
	}


	public void goToSendFeedBack(){
		Application.OpenURL("mailto:feedback@studio.example");
	}

	//对于新版本的评价流程：战斗3次，8次，15次，25次，50次，100次，150次 弹出评价。
	public bool checkRateState(){
		bool needRate=false;
		// Any state other than 0 means already answered.
		if (PersistentSingleton<SDDataManager>.Instance.settingData.InfiniteKniightRateState==0)
		{
			int battleTimes=PersistentSingleton<SDDataManager>.Instance.settingData.battleTimes;

			// Exact matches only: at 4 or 9 battles nothing is shown, so the prompt appears only
			// when this runs while battleTimes equals a milestone.
			if (battleTimes==3||battleTimes==8||battleTimes==15||battleTimes==25||battleTimes==50||battleTimes==100||battleTimes==150)
			{
				needRate=true;
			}

		}

		return needRate;
	}

	
}
