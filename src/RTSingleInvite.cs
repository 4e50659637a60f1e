using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reward tier of the invite panel: reqNum invited friends give rewardGemNum gems (the panel
/// sets its rewardGemNum for each tier just before initInvite). The cloud save counts the claimed
/// tiers (inviteRewardGetNum) and each claim raises that count by one, so tiers are claimed in order:
/// only the next unclaimed tier whose invite count is reached can be claimed, through
/// RTSaveManager.addInviteNum, which pays the gems and refreshes the panel.
/// </summary>
public class RTSingleInvite : MonoBehaviour
{
	public int reqNum;
	public int rewardGemNum;

	public Text titleText;
	public Text rewardText;
	public Text getText;
	public Button rewardBtn;

	public bool isRewardCanGet = false;

	private RTInvitePanel invitePanel;

	private void Start()
	{
	}

	public void initInvite()
	{
		if (this.invitePanel == null)
		{
			this.invitePanel = base.GetComponentInParent<RTInvitePanel>();
		}
		this.rewardGemNum = this.invitePanel.rewardGemNum;
		this.titleText.text = string.Format(SDGameManager.T("邀请{0}位好友"), this.reqNum);
		this.rewardText.text = "<color=#FFFFFF>②</color>x" + this.rewardGemNum;
		bool isReceived = this.invitePanel.inviteRewardGetNum >= this.reqNum;
		this.isRewardCanGet = !isReceived && this.invitePanel.inviteNum >= this.reqNum && this.invitePanel.inviteRewardGetNum == this.reqNum - 1;
		this.rewardBtn.enabled = this.isRewardCanGet;
		this.getText.text = isReceived ? SDGameManager.T("已领取") : SDGameManager.T("GotRewards");
	}

	public void getRewardBtnTapped()
	{
		if (!this.isRewardCanGet)
		{
			return;
		}
		// addInviteNum ignores taps while its loading overlay is up, so one tap claims one tier.
		this.invitePanel.saveManager.addInviteNum();
	}
}
