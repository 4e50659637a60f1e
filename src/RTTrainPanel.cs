/*
 * Runs the screen where the player picks one hero to train, adds other heroes to it for
 * experience, and pays coins for it. chooseKnightToTrainBtnTapped resets the panel and opens the
 * hero picker. chooseKnightToTrain shows the chosen hero and saves its stats into originTrainHero.
 * addKnightToTrain adds a donor hero and updates the price. startTrainBtnTapped runs its checks
 * and calls startTrain, which takes the coins, adds the experience, uses up the donor heroes and
 * starts IEAddExpAnim; that coroutine compares afterTrainHero with originTrainHero. The methods
 * share traiKnightHashcode, itemExp, itemLevel and trainPrice.
 */
using System;
using System.Collections;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RTTrainPanel : MonoBehaviour
{
	public RTTrainPageController pageController;
	/// <summary>
	/// Hashcode of the hero being trained; 0 means none is chosen, which initTrainPanel sets and
	/// startTrainBtnTapped rejects.
	/// </summary>
	public int traiKnightHashcode;
	public int trainKnightStarNum;
	public int trainKnightLevel;
	public Transform emptyKnightPanel;
	public Transform trainKnightPanel;
	public CharacterModelController itemImg;
	public Image frameImg;
	public Image careerImg;
	public Text levelText;
	public Text nameText;
	/// <summary>
	/// Holds the hero's star count (heroRO.starNum), not its level; every getMaxLvByRarity call
	/// here reads it to find the level cap.
	/// </summary>
	public int itemLevel;
	public Text expText;
	public Image expForeImg;
	/// <summary>
	/// Cached experience of the trained hero, which sets the price tier and the max-level checks;
	/// startTrain reloads it from stored data after adding experience.
	/// </summary>
	public Number itemExp = Number.Zero;
	/// <summary>
	/// Shown while training runs and hidden again at the end of IEAddExpAnim.
	/// </summary>
	public Image blockImg;
	/// <summary>
	/// Seconds for each bar tween and wait; each level gained costs two of these in the animation.
	/// </summary>
	public float EVERY_LEVEL_UP_TIME = 0.5f;
	public Text maxlevelHintText;
	public Text trainNumText;
	public Text trainExpText;
	public Text trainPriceText;
	/// <summary>
	/// Fight force before and after training; after a level-up, the popout in IEAddExpAnim puts the
	/// two side by side.
	/// </summary>
	Number originPower = Number.Zero;
	Number afterTrainPower = Number.Zero;
	/// <summary>
	/// Set by refreshTrainNumAndExp, checked against the player's coins and subtracted in
	/// startTrain.
	/// </summary>
	int trainPrice;
	SDHero originTrainHero;
	SDHero afterTrainHero;
	public Transform fire1;
	public Transform fire2;
	public RTBasicRedDotController redDotController;
	/// <summary>
	/// These grayscale effects gray out the two train buttons whenever the price is zero.
	/// </summary>
	public _2dxFX_GrayScale grayScaleBtn1;
	public _2dxFX_GrayScale grayScaleBtn2;
	public RTKnightWakeNum knightWakeNum;

	/// <summary>
	/// Creates the two hero objects that readHeroData fills, so readHeroData needs Start to have
	/// run first.
	/// </summary>
	void Start()
	{
		originTrainHero = new SDHero();
		afterTrainHero = new SDHero();
	}

	//初始化3个训练位置、消耗金币和获得经验属性值
	public void initTrainPanel()
	{
		redDotController.hideRedDot();
		blockImg.gameObject.SetActive(false);
		traiKnightHashcode = 0;
		// This runs before pageController.ItemsInit, and it forces the price back to 0 and grays
		// the buttons whatever donors were listed.
		initTrainPriceAndExp();
		pageController.ItemsInit();
		trainKnightPanel.gameObject.SetActive(false);
		emptyKnightPanel.gameObject.SetActive(true);
		fire1.gameObject.SetActive(true);
		fire2.gameObject.SetActive(true);
	}

	public void initTrainPriceAndExp()
	{
		refreshTrainNumAndExp();
		// The price that refreshTrainNumAndExp just computed is replaced with zero, but its
		// experience text stays.
		trainPrice = 0;
		trainPriceText.text = "<color=#C9C9C9>" + trainPrice + "</color>";
		grayScaleBtn1.enabled = true;
		grayScaleBtn2.enabled = true;
	}

	//刷新进度条
	public void refreshProgressBar(Number exp, Number nextLvExp)
	{
		expText.text = string.Concat(exp, "/", nextLvExp);
		// The float from Number.ModTwoNumber becomes the bar's x scale; callers pass 1 and 1 to
		// draw the max-level state.
		float scaleX = Number.ModTwoNumber(exp, nextLvExp);
		expForeImg.transform.localScale = new Vector3(scaleX, 1, 1);
	}

	public void addKnightToTrain(int hashcode)
	{
		// After a donor is added, the price and experience are worked out again from the new
		// total.
		pageController.addTrainKnight(hashcode);
		refreshTrainNumAndExp();
	}

	public void refreshTrainNumAndExp()
	{
		int allTrainNum = pageController.getAllTraiNum();
		int levelByExp = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(itemExp);

		// Price is donor count × tier rate × level, doubled from level 20 up. For example, 3
		// donors at level 10 cost 3×5×10 = 150, and at level 25 they cost 3×30×25×2 = 4500.
		if (levelByExp < 20)
		{
			trainPrice = allTrainNum * 5 * levelByExp;
		}
		else if (levelByExp <= 30)
		{
			trainPrice = allTrainNum * 30 * levelByExp * 2;
		}
		else if (levelByExp <= 40)
		{
			trainPrice = allTrainNum * 50 * levelByExp * 2;
		}
		else if (levelByExp <= 50)
		{
			trainPrice = allTrainNum * 80 * levelByExp * 2;
		}
		else
		{
			trainPrice = allTrainNum * 120 * levelByExp * 2;
		}

		trainPriceText.text = string.Concat(string.Empty, new Number(trainPrice));
		grayScaleBtn1.enabled = false;
		grayScaleBtn2.enabled = false;

		// No donors, or a level of 0, gives a price under 1; it is shown as a gray 0 and the
		// buttons go gray.
		if (trainPrice < new Number(1))
		{
			trainPrice = 0;
			trainPriceText.text = "<color=#C9C9C9>" + trainPrice + "</color>";
			grayScaleBtn1.enabled = true;
			grayScaleBtn2.enabled = true;
		}

		// The experience shown depends on the trained hero's level, because getAllTraiExp takes
		// levelByExp.
		trainExpText.text = SDGameManager.T("EXPToGet") + "<color=#DC9B3FFF>" +
		                    pageController.getAllTraiExp(levelByExp) + "</color>";
	}


	//选择英雄来训练
	public void chooseKnightToTrain(int heroHashcode)
	{
		trainKnightPanel.gameObject.SetActive(true);
		emptyKnightPanel.gameObject.SetActive(false);
		GDEHeroData heroData = PersistentSingleton<SDDataManager>
			.Instance.GetHeroOwnedByHashcode(heroHashcode);
		int heroId = PersistentSingleton<SDDataManager>.Instance.getHeroIdByHashCode(heroHashcode);
		SDDataManager.ROHeroData heroRO =
			PersistentSingleton<SDDataManager>.Instance.GetHeroDataByID(heroId, heroData.starNumUpgradeTimes);
		// Takes the before-training snapshot (isOrigin defaults to true) that the level-up popout
		// later compares against.
		readHeroData(heroHashcode);

		traiKnightHashcode = heroData.hashCode;
		trainKnightStarNum = heroRO.starNum;
		trainKnightLevel =
			PersistentSingleton<SDDataManager>.Instance.getLevelByExp(new Number(heroData.n_exp));
		// Stores the star count, not the level, in itemLevel; see the field note.
		itemLevel = heroRO.starNum;
		itemExp = new Number(heroData.n_exp);
		SDConstants.CharacterAnimType careerType = (SDConstants.CharacterAnimType)
			PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(heroData.id);
		itemImg.initCharacterModel(heroHashcode, careerType, SDConstants.KNIGHTS_BIG_MODLE_RATIO);
		levelText.gameObject.SetActive(true);
		// Frame sprites are indexed by star count minus one, so a one-star hero uses index 0.
		frameImg.sprite = PersistentSingleton<SLEffectManager>.Instance.rarityBigFrameSps[heroRO.starNum - 1];

		if (knightWakeNum != null)
		{
			knightWakeNum.initWakeNum(heroData.wakeNum);
		}

		careerImg.sprite = PersistentSingleton<SLEffectManager>.Instance.careerIconSps[(int)careerType];
		PersistentSingleton<SDDataManager>.Instance.addRareKnightTag(careerImg, heroData.id, 1);
		// Shows the current level over the cap for this star count.
		levelText.text = SDGameManager.T("LV.") +
		                 PersistentSingleton<SDDataManager>.Instance.getLevelByExp(new Number(heroData.n_exp)) +
		                 "/" +
		                 "<color=#DC9B3FFF>" +
		                 PersistentSingleton<SDDataManager>.Instance.getMaxLvByRarity(itemLevel) +
		                 "</color>";
		refreshProgressBar(
			PersistentSingleton<SDDataManager>.Instance.getCurrentLvExp(itemExp),
			PersistentSingleton<SDDataManager>.Instance.getNextLvExp(itemExp)
		);

		// At the cap, the progress bar drawn just above is replaced with a full bar and the
		// MAXLevel text.
		if (checkIfKnightUpToMaxLv(itemExp, itemLevel))
		{
			refreshProgressBar(new Number("1"), new Number("1"));
			expText.text = SDGameManager.T("MAXLevel");
		}

		// nameText may be unassigned; Unity's object truth test skips the name in that case.
		if (nameText)
		{
			nameText.text = SDGameManager.T(heroRO.name);
		}
	}

	//读取英雄信息
	public void readHeroData(int heroHashcode, bool isOrigin = true)
	{
		GDEHeroData heroData =
			PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(heroHashcode);
		int heroId = PersistentSingleton<SDDataManager>.Instance.getHeroIdByHashCode(heroHashcode);
		int careerId = PersistentSingleton<SDDataManager>.Instance.getHeroCareerById(heroId);
		SDDataManager.ROHeroData heroRO =
			PersistentSingleton<SDDataManager>.Instance.GetHeroDataByID(heroId, heroData.starNumUpgradeTimes);
		// Each stat is the base value for this star tier plus the hero's potion bonus; the many
		// zero arguments leave the other stats unset.
		Number heroHp = heroRO.hp + new Number(heroData.n_hpPotionAdd);
		Number heroStr = heroRO.str + new Number(heroData.n_strPotionAdd);
		Number heroMgDamage = heroRO.mgDamage + new Number(heroData.n_mgDamagePotionAdd);
		Number heroMp = heroRO.mp + new Number(heroData.n_mpPotionAdd);
		int level = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(new Number(heroData.n_exp));

		// The same hashcode fills either the before snapshot or the after snapshot, and each has
		// its own fight force.
		if (isOrigin)
		{
			//原始英雄
			originTrainHero.initHeroData((SDConstants.CareerType)careerId,
				level, heroRO.starNum, heroHp, heroStr, 0, 0, 0, 0, 0, 0, 0, Number.Zero,
				heroMgDamage, 0, heroMp, Number.Zero,
				heroId, string.Empty, heroData.wakeNum);
			originTrainHero.addRelicEffect();
			originPower = PersistentSingleton<SDDataManager>.Instance.getFightForceByHashcode(heroHashcode);
		}
		else
		{
			//训练之后英雄
			afterTrainHero.initHeroData((SDConstants.CareerType)careerId,
				level, heroRO.starNum, heroHp, heroStr, 0, 0, 0, 0, 0, 0, 0, Number.Zero,
				heroMgDamage, 0, heroMp, Number.Zero,
				heroId, string.Empty, heroData.wakeNum);
			afterTrainPower = PersistentSingleton<SDDataManager>.Instance.getFightForceByHashcode(heroHashcode);
			afterTrainHero.addRelicEffect();
		}
	}

	//判断当前经验对用户是否已经满级
	public bool checkIfKnightUpToMaxLv(Number exp, int lv)
	{
		// The cap comes from the star count in itemLevel; the result is true once the level
		// derived from exp reaches or passes the cap.
		int maxLv =
			PersistentSingleton<SDDataManager>.Instance.getMaxLvByRarity(
				itemLevel);
		int currentLv = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(exp);

		if (currentLv >= maxLv)
		{
			return true;
		}

		return false;
	}

	//点击选择英雄
	public void chooseKnightToTrainBtnTapped()
	{
		initTrainPanel();
		// These flags tell the shared hero picker that its choice is for training.
		PersistentSingleton<SDGameManager>.Instance.isSelectKnight = true;
		PersistentSingleton<SDGameManager>.Instance.knightSelectType = SDConstants.KnightSelectType.Train;
		pageController.heroesSelectPanel.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(pageController.heroesSelectPanel);
		SDHeroesSelect heroSelect = pageController.heroesSelectPanel.GetComponent<SDHeroesSelect>();
		heroSelect.resetScollViewPosition();
		heroSelect.heroesInit();
		// The donor list and price are reset again after the picker is rebuilt.
		pageController.ItemsInit();
		initTrainPriceAndExp();
	}

	//训练节面关闭按钮
	public void closeBtnTapped()
	{
		emptyKnightPanel.gameObject.SetActive(false);
		fire1.gameObject.SetActive(false);
		fire2.gameObject.SetActive(false);
		// Clears the picker flag that chooseKnightToTrainBtnTapped set.
		PersistentSingleton<SDGameManager>.Instance.isSelectKnight = false;
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
	}

	//点击开始训练按钮
	public void startTrainBtnTapped()
	{
		// Checks run in this order: donors chosen, enough coins, hero chosen, then below the cap.
		// Each failure shows a message and stops.
		if (pageController.getAllTraiNum() == 0)
		{
			string message = SDGameManager.T("SelectHelpTrainKnight");
			SLPopoutController.CreatePopoutMessage(message, 901, null);
			return;
		}

		if (PersistentSingleton<SDDataManager>.Instance.GetCoin() < trainPrice)
		{
			string message = SDGameManager.T("CoinsNotEnough");
			SLPopoutController.CreatePopoutMessage(message, 901, null);
			return;
		}

		if (traiKnightHashcode == 0)
		{
			string message = SDGameManager.T("SelectTrainKnight");
			SLPopoutController.CreatePopoutMessage(message, 901, null);
			return;
		}

		int maxLv = PersistentSingleton<SDDataManager>.Instance.getMaxLvByRarity(itemLevel);

		if (PersistentSingleton<SDDataManager>.Instance.getLevelByExp(itemExp) < maxLv)
		{
			bool hasConsumedKnightsInBattle = checkConsumedKnightsInBattle();

			// If any donor is in battle, the player must confirm before those heroes are used up.
			if (hasConsumedKnightsInBattle)
			{
				string message = SDGameManager.T("KnightsInBattle");
				SLPopoutController.CreatePopoutAlert(string.Empty, message, 901, true,
					SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel,
					(controller, actionType) =>
					{
						if (actionType == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
						{
							//弹出框的点击响应事件
							startTrain();
						}
					}, "con");
			}
			else
			{
				startTrain();
			}
		}
		else
		{
			string message = SDGameManager.T("MAXLevel");
			SLPopoutController.CreatePopoutMessage(message, 901, null);
		}
	}

	//检测使用后会消失的那几位英雄里面是不是有正在战斗的英雄
	public bool checkConsumedKnightsInBattle()
	{
		return pageController.checkConsumedKnightsInBattle();
	}

	public void startTrain()
	{
		blockImg.gameObject.SetActive(true);
		// lastLv and expLevel are both read before the experience is added, so they hold the same
		// starting level.
		int lastLv = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(itemExp);
		// Coins are taken first, at the price already computed from the current donors.
		PersistentSingleton<SDDataManager>.Instance.SubCoin(trainPrice);
		// Experience is worked out while the donors still exist; consumeAllKnights below removes
		// them, so this order must stay.
		Number addExpValue = pageController.getAllTraiExp(lastLv);
		int expLevel = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(itemExp);
		// The target level uses the raw sum of experience, with no cap; IEAddExpAnim applies the
		// cap.
		int newExpLv = PersistentSingleton<SDDataManager>.Instance.getLevelByExp(itemExp + addExpValue);
		PersistentSingleton<SDDataManager>.Instance.addKnightExp(traiKnightHashcode, addExpValue);
		itemExp = new Number(
			PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(traiKnightHashcode)
				.n_exp
		);
		// Logs the donor count before the donors are consumed.
		Umeng.Analytics.Event("TrainKnights", string.Empty + pageController.knightHashcodeArr.Count);
		pageController.consumeAllKnights();
		StartCoroutine(IEAddExpAnim(addExpValue, expLevel, newExpLv));
		PersistentSingleton<SDDataManager>.Instance.addTrainKnightNum();
	}

	public IEnumerator IEAddExpAnim(Number expAdd, int lastLv, int newLv)
	{
		// Example: lastLv 10, newLv 13, cap 20 gives three fill-and-empty cycles labelled 11, 12
		// and 13. That takes 3 seconds at 0.5 per tween.
		if (newLv > lastLv)
		{
			// The cap keeps the animation from counting past the star limit when extra experience
			// passes it.
			newLv = Mathf.Min(newLv,
				PersistentSingleton<SDDataManager>.Instance.getMaxLvByRarity(itemLevel));
			expText.gameObject.SetActive(false);

			for (int i = lastLv; i < newLv; i++)
			{
				expForeImg.transform.DOScale(new Vector3(1, 1, 1), EVERY_LEVEL_UP_TIME);
				yield return new WaitForSeconds(EVERY_LEVEL_UP_TIME);
				expForeImg.transform.DOScale(new Vector3(0, 1, 1), EVERY_LEVEL_UP_TIME);
				yield return new WaitForSeconds(EVERY_LEVEL_UP_TIME);
				levelText.text = SDGameManager.T("LV.") + (i + 1) + "/" +
				                 PersistentSingleton<SDDataManager>.Instance.getMaxLvByRarity(itemLevel);
			}

			// After the loop, the bar shows progress within the new level, read from stored data.
			Number exp = new Number(
				PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(traiKnightHashcode)
					.n_exp);
			float scale = Number.ModTwoNumber(
				PersistentSingleton<SDDataManager>.Instance.getCurrentLvExp(exp),
				PersistentSingleton<SDDataManager>.Instance.getNextLvExp(exp));
			expForeImg.transform.DOScale(new Vector3(scale, 1, 1), EVERY_LEVEL_UP_TIME);
			yield return new WaitForSeconds(EVERY_LEVEL_UP_TIME);
			expText.gameObject.SetActive(true);
			expText.text = string.Concat(
				PersistentSingleton<SDDataManager>.Instance.getCurrentLvExp(exp), "/",
				PersistentSingleton<SDDataManager>.Instance.getNextLvExp(exp)
			);
		}
		else
		{
			// With no level-up, itemExp already holds the updated experience from startTrain.
			Number exp = itemExp;
			float scale = Number.ModTwoNumber(
				PersistentSingleton<SDDataManager>.Instance.getCurrentLvExp(exp),
				PersistentSingleton<SDDataManager>.Instance.getNextLvExp(exp));
			expForeImg.transform.DOScale(new Vector3(scale, 1, 1), EVERY_LEVEL_UP_TIME);
			expText.text = string.Concat(
				PersistentSingleton<SDDataManager>.Instance.getCurrentLvExp(exp), "/",
				PersistentSingleton<SDDataManager>.Instance.getNextLvExp(exp)
			);
			yield return new WaitForSeconds(EVERY_LEVEL_UP_TIME);
		}

		// After a short pause, input is unblocked before any result popout opens.
		yield return new WaitForSeconds(0.3f);
		blockImg.gameObject.SetActive(false);
		int maxLv = PersistentSingleton<SDDataManager>.Instance.getMaxLvByRarity(itemLevel);

		if (newLv > lastLv)
		{
			// Reaching the cap shows the MAXLevel alert and a full bar instead of the stat
			// comparison.
			if (newLv == maxLv)
			{
				SLPopoutController.CreatePopoutAlert(string.Empty, SDGameManager.T("MAXLevel"), 901,
					true,
					SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, string.Empty);
				refreshProgressBar(new Number("1"), new Number("1"));
				expText.text = SDGameManager.T("MAXLevel");
				yield break;
			}
			else
			{
				int addLevelNum = newLv - lastLv;
				// Fills the after-training snapshot so each stat gain can be worked out against
				// originTrainHero.
				readHeroData(traiKnightHashcode, false);
				Number addHp = afterTrainHero.HP - originTrainHero.HP;
				Number addStr = afterTrainHero.STR - originTrainHero.STR;
				Number addMp = afterTrainHero.MP - originTrainHero.MP;
				Number addMgDamge = afterTrainHero.MGDamage - originTrainHero.MGDamage;
				// Left column is old HP, MP, STR, magic damage and power; the right column uses
				// the same order.
				string leftContent = string.Concat(
					originTrainHero.HP, "\n",
					originTrainHero.MP, "\n",
					originTrainHero.STR, "\n",
					originTrainHero.MGDamage, "\n",
					originPower
				);
				string rightContent =
					getTextColor(addHp, afterTrainHero.HP) + "\n" +
					getTextColor(addMp, afterTrainHero.MP) + "\n" +
					getTextColor(addStr, afterTrainHero.STR) + "\n" +
					getTextColor(addMgDamge, afterTrainHero.MGDamage) + "\n" +
					getTextColor(new Number("1"), afterTrainPower);
				SLPopoutController.CreateTrainLvUpPopoutAlert(string.Empty,
					leftContent, rightContent, 901, true,
					SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null,
					"Windows/PopoutTrainConfirmCon");
			}
		}
		else
		{
			// Without a level-up, the popout just shows the experience gained.
			string leftContent = SDGameManager.T("EXP") + "+" + expAdd;
			SLPopoutController.CreatePopoutAlert(string.Empty, leftContent, 901, true,
				SLPopoutController.PopoutWindowAlertType.ConfrimMessage, null, string.Empty);
		}
	}

	//给属性值附上颜色
	public string getTextColor(Number addNum, Number num)
	{
		string color = string.Empty;

		// A positive gain wraps the value in green; zero or a loss shows it plain.
		if (addNum > 0)
		{
			color = "<color=#68C26CFF>" + num + "</color>";
		}
		else
		{
			color = string.Concat(string.Empty, num);
		}

		return color;
	}

	//给属性值附上颜色
	public string getTextColor(int addNum, int num)
	{
		string color = string.Empty;

		if (addNum > 0)
		{
			// Int version of the method above; it wraps the value in Number so both versions
			// format it the same way.
			color = "<color=#68C26CFF>" + new Number(num) + "</color>";
		}
		else
		{
			color = string.Concat(string.Empty, new Number(num));
		}

		return color;
	}

	//点击最大等级提示按钮
	public void createMaxLvInfoPopout()
	{
		string topText = SDGameManager.T(string.Empty);
		// Builds one hint line for each star count from 1 to 5, showing caps of 20 to 60, then a
		// grayed note about higher stars.
		string content = string.Format(SDGameManager.T("KNIGHT_MAXLV_HINT"), 1, "<color=#e59223> 20</color>") + "\n";
		content += string.Format(SDGameManager.T("KNIGHT_MAXLV_HINT"), 2, "<color=#e59223> 30</color>") + "\n";
		content += string.Format(SDGameManager.T("KNIGHT_MAXLV_HINT"), 3, "<color=#e59223> 40</color>") + "\n";
		content += string.Format(SDGameManager.T("KNIGHT_MAXLV_HINT"), 4, "<color=#e59223> 50</color>") + "\n";
		content += string.Format(SDGameManager.T("KNIGHT_MAXLV_HINT"), 5, "<color=#e59223> 60</color>") + "\n\n";
		content += "<color=#C9C9C9>" + SDGameManager.T("HigherStarHINT") + "</color>";

		SLPopoutController.CreateForgeUnlockPopoutAlert(topText, content, 902, true,
			SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel, null,
			"Windows/PopoutForgeUnlockConfirmCon");
	}
}
