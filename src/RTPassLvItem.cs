/*
 * Drives one reward tile for reaching a best floor, chosen by lvIndex. initPassLvRewardItem maps
 * lvIndex to a reward kind, amount, icon and required floor. It then compares the player's best
 * level from SDDataManager with that floor and reads firstTimePassLvReward[lvIndex], where 1 marks
 * a claimed reward, to pick the locked, claimable or claimed look. getReawrd relies on the flags
 * set there: it writes and saves the claim flag, grants the reward through the coin, gem, knight
 * or elf stone path, and runs the init again to refresh the tile. The knight path plays an
 * animation on the activity panel and fills its rare hero panel with a randomly rolled knight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RTPassLvItem : MonoBehaviour
{
	public int lvIndex;

	public int reqLv;

	/// <summary>
	/// Reward kind set by initPassLvRewardItem; getReawrd branches on it.
	/// </summary>
	private SDConstants.SignUpType type;

	/// <summary>
	/// True once the best level reaches reqLv; claiming is refused while it is false.
	/// </summary>
	public bool isCurrGetReward;

	public int rewardNum;

	public Text rewardNumText;

	public Image bgImg;

	public Image contentImg;

	public Image receivedImg;

	public Transform canReceivedAnim;

	public bool isRewardReceived;

	public Text lvText;

	public Sprite[] bgSprites;

	public Sprite[] contentSprites;

	public RTActivityPanel activityPanel;

	private void Start()
	{
	}

	/// <summary>
	/// Indexes 0 to 7 each set a fixed reward; any other index leaves type, rewardNum, text, icon
	/// and reqLv as they were. This must run before getReawrd, since the claim checks use the flags
	/// set here.
	/// </summary>
	public void initPassLvRewardItem()
	{
		int newBestLevel = PersistentSingleton<SDDataManager>.Instance.GetNewBestLevel();
		this.bgImg.sprite = this.bgSprites[0];
		if (this.lvIndex == 0)
		{
			this.type = SDConstants.SignUpType.Gem;
			this.rewardNum = 20;
			this.rewardNumText.text = "X" + this.rewardNum;
			this.contentImg.sprite = this.contentSprites[1];
			this.reqLv = 20;
		}
		else if (this.lvIndex == 1)
		{
			this.type = SDConstants.SignUpType.Gold;
			this.rewardNum = 100000;
			this.rewardNumText.text = "X" + this.rewardNum;
			this.contentImg.sprite = this.contentSprites[0];
			this.reqLv = 50;
		}
		else if (this.lvIndex == 2)
		{
			this.type = SDConstants.SignUpType.Gem;
			this.rewardNum = 50;
			this.rewardNumText.text = "X" + this.rewardNum;
			this.contentImg.sprite = this.contentSprites[1];
			this.reqLv = 100;
		}
		else if (this.lvIndex == 3)
		{
			this.type = SDConstants.SignUpType.Knight;
			this.rewardNum = 1;
			this.rewardNumText.text = SDGameManager.T("SIGNUP_RANDOM_3_STAR_KNIGHT");
			this.contentImg.sprite = this.contentSprites[2];
			this.reqLv = 200;
		}
		else if (this.lvIndex == 4)
		{
			this.type = SDConstants.SignUpType.Gem;
			this.rewardNum = 100;
			this.rewardNumText.text = "X" + this.rewardNum;
			this.contentImg.sprite = this.contentSprites[1];
			this.reqLv = 300;
		}
		else if (this.lvIndex == 5)
		{
			this.type = SDConstants.SignUpType.ElfStone;
			this.rewardNum = 20000;
			this.rewardNumText.text = "X" + this.rewardNum;
			this.contentImg.sprite = this.contentSprites[3];
			this.reqLv = 500;
		}
		else if (this.lvIndex == 6)
		{
			this.type = SDConstants.SignUpType.Gem;
			this.rewardNum = 500;
			this.rewardNumText.text = "X" + this.rewardNum;
			this.contentImg.sprite = this.contentSprites[1];
			this.reqLv = 700;
		}
		else if (this.lvIndex == 7)
		{
			this.type = SDConstants.SignUpType.ElfStone;
			this.rewardNum = 100000;
			this.rewardNumText.text = "X" + this.rewardNum;
			this.contentImg.sprite = this.contentSprites[3];
			this.reqLv = 1000;
		}
		// Flags and markers are reset before the checks, so a re-init after a claim shows the new
		// state.
		this.lvText.text = this.reqLv + "F";
		this.isCurrGetReward = false;
		this.receivedImg.gameObject.SetActive(false);
		this.canReceivedAnim.gameObject.SetActive(false);
		if (newBestLevel >= this.reqLv)
		{
			this.isCurrGetReward = true;
			this.bgImg.sprite = this.bgSprites[1];
			if (PersistentSingleton<SDDataManager>.Instance.playerData.firstTimePassLvReward[this.lvIndex] == 1)
			{
				this.isRewardReceived = true;
				this.receivedImg.gameObject.SetActive(true);
			}
			else
			{
				this.canReceivedAnim.gameObject.SetActive(true);
				this.isRewardReceived = false;
			}
		}
		else
		{
			this.bgImg.sprite = this.bgSprites[0];
		}
	}

	/// <summary>
	/// If the floor is not reached, a popup shows the required floor. If the reward is already
	/// claimed, a popup shows and nothing changes.
	/// </summary>
	public void getReawrd()
	{
		if (!this.isCurrGetReward)
		{
			string message = string.Format(SDGameManager.T("PassLevelMsg"), this.reqLv);
			SLPopoutController.CreatePopoutMessage(message, 901, null);
			return;
		}
		if (this.isRewardReceived)
		{
			string message = SDGameManager.T("已领取");
			SLPopoutController.CreatePopoutMessage(message, 901, null);
			return;
		}
		// The claim flag is written and saved before the reward is granted, so the re-init in each
		// branch shows the tile as claimed.
		PersistentSingleton<SDDataManager>.Instance.playerData.firstTimePassLvReward[this.lvIndex] = 1;
		PersistentSingleton<SDDataManager>.Instance.playerData.Set_firstTimePassLvReward();
		if (this.type == SDConstants.SignUpType.Gold)
		{
			this.getCoin(this.rewardNum);
			this.initPassLvRewardItem();
		}
		else if (this.type == SDConstants.SignUpType.Gem)
		{
			this.getGem(this.rewardNum);
			this.initPassLvRewardItem();
		}
		else if (this.type == SDConstants.SignUpType.Knight)
		{
			this.getKnight();
			this.initPassLvRewardItem();
		}
		else if (this.type == SDConstants.SignUpType.ElfStone)
		{
			string message = string.Format(SDGameManager.T("获得{0}次元灵石"), this.rewardNum);
			SLPopoutController.CreatePopoutMessage(message, 901, null);
			PersistentSingleton<SDDataManager>.Instance.addElfStoneNum(new Number(this.rewardNum));
			this.initPassLvRewardItem();
		}
	}

	public void getCoin(int num)
	{
		// Coins are added as soon as the popup is created, not on confirm; the popup's callback
		// only unpauses the game.
		string content = "<color=#FFFFFF>①</color>" + num;
		SLPopoutController.CreateCoinRewardsPopoutAlert(SDGameManager.T("YouGetRewards"), content, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, delegate(SLPopoutController c, SLPopoutController.PopoutWindowAlertActionType d)
		{
			PersistentSingleton<SDGameManager>.Instance.isGamePaused = false;
		}, "Windows/PopoutCoinRewardConfirmCon");
		PersistentSingleton<SDDataManager>.Instance.AddCoin(num);
	}

	public void getGem(int num)
	{
		string content = "<color=#FFFFFF>②</color>" + num;
		SLPopoutController.CreateGemRewardsPopoutAlert(SDGameManager.T("YouGetRewards"), content, 901, true, SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, "Windows/PopoutGemRewardConfirmCon");
		PersistentSingleton<SDDataManager>.Instance.ChangeGem(num);
	}

	/// <summary>
	/// Checks that the guild has room before rolling; when it does not, only a message is shown.
	/// </summary>
	public void getKnight()
	{
		if (PersistentSingleton<SDDataManager>.Instance.checkIfCanHireKnight())
		{
			this.initPassLvRewardItem();
			base.StartCoroutine(this.IEGet3StarKnight());
		}
		else
		{
			string message = SDGameManager.T("GuildFull");
			SLPopoutController.CreatePopoutMessage(message, 901, null);
		}
	}

	/// <summary>
	/// Shows the get-knight animation for 1.1 seconds, fades it out, waits 0.3 seconds, then shows
	/// the rare hero panel and rolls the knight into it, about 1.4 seconds after the tap.
	/// </summary>
	public IEnumerator IEGet3StarKnight()
	{
		this.activityPanel.getKnightAnim.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(this.activityPanel.getKnightAnim);
		PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(7);
		yield return new WaitForSeconds(1.1f);
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(this.activityPanel.getKnightAnim);
		yield return new WaitForSeconds(0.3f);
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(this.activityPanel.rareHeroInfoPanel);
		this.getRandomRareKnight(3);
		RTHeroInfo info = this.activityPanel.rareHeroInfoPanel.GetComponent<RTHeroInfo>();
		info.initHeroInfoPanel();
		info.getRareKnigts();
		yield break;
	}

	/// <summary>
	/// Picks a random unlocked career (all nine, 0 to 8, under the debug flag) and a star count,
	/// then writes the hero id, experience and star level into the rare hero panel.
	/// </summary>
	public void getRandomRareKnight(int rarity)
	{
		List<int> careers = PersistentSingleton<SDDataManager>.Instance.getUnlockedCareers();
		if (PersistentSingleton<SDGameManager>.Instance.DEBUG_UNLOCK_ALL_CAREER)
		{
			careers = new List<int>();
			for (int i = 0; i < 9; i++)
			{
				careers.Add(i);
			}
		}
		int count = careers.Count;
		int career = careers[UnityEngine.Random.Range(0, count)];
		List<Dictionary<string, string>> list2 = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("knight" + career);
		int star = 3;
		// The second roll runs after the first and overrides it. For rarity 3, five stars come up
		// 3% of the time, four stars 97% × 18% ≈ 17.5%, and otherwise three. Rarity 5 always gives
		// five stars. Any other rarity uses 20% and 5%, which gives five stars 5% of the time and
		// four stars 19%.
		if (rarity == 3)
		{
			if (UnityEngine.Random.Range(0, 100) < 18)
			{
				star = 4;
			}
			if (UnityEngine.Random.Range(0, 100) < 3)
			{
				star = 5;
			}
		}
		else if (rarity == 5)
		{
			star = 5;
		}
		else
		{
			if (UnityEngine.Random.Range(0, 100) < 20)
			{
				star = 4;
			}
			if (UnityEngine.Random.Range(0, 100) < 5)
			{
				star = 5;
			}
		}
		// Each star count owns a band 20000 wide inside the career's 100000 block: career 2 with 4
		// stars gives an id from 260000 to 279999.
		int id = career * 100000 + UnityEngine.Random.Range(20000 * (star - 1), 20000 * star);
		Number exp = this.getRandomExpByLevel(star);
		RTHeroInfo heroInfo = this.activityPanel.rareHeroInfoPanel.GetComponent<RTHeroInfo>();
		heroInfo.currentSelectHeroId = id;
		heroInfo.currentSelectHeroExp = exp;
		heroInfo.currentSelectHeroLv = star;
		heroInfo.initHeroInfoPanel();
	}

	/// <summary>
	/// Returns a random experience inside the band for the star level, with the upper bound
	/// excluded: level 3 gives 325 to 674, and levels outside 1 to 5 give 0.
	/// </summary>
	public Number getRandomExpByLevel(int lv)
	{
		Number result = Number.Zero;
		int exp = 0;
		int mainCastleLevel = PersistentSingleton<SDDataManager>.Instance.getMainCastleLevel();
		int maxExp = 10000;
		if (lv == 1)
		{
			exp = UnityEngine.Random.Range(0, Mathf.Min(100, maxExp));
		}
		else if (lv == 2)
		{
			exp = UnityEngine.Random.Range(100, Mathf.Min(325, maxExp));
		}
		else if (lv == 3)
		{
			exp = UnityEngine.Random.Range(325, Mathf.Min(675, maxExp));
		}
		else if (lv == 4)
		{
			exp = UnityEngine.Random.Range(675, Mathf.Min(1750, maxExp));
		}
		else if (lv == 5)
		{
			exp = UnityEngine.Random.Range(1750, Mathf.Min(2475, maxExp));
		}
		result = new Number(string.Empty + exp);
		return result;
	}
}
