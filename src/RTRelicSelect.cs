/*
 * Runs the rebirth confirmation flow. The confirmation text itemizes where elf stones come from
 * and the total a rebirth would award. A one-time compensation offer must be settled before
 * confirming does anything else. After confirming, a timed coroutine plays the effect, awards the
 * stones, resets progress, raises the dimension by one and reloads the scene. getElfInfo and
 * addElfStone compute the same total independently, so the displayed figure matches the awarded
 * one only while both formulas are kept identical.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RTRelicSelect : MonoBehaviour {

	public SDReactiveDoor _reactiveDoor;
	public RTLeague _league;
	public SDHomeScene homeScene;

	public Text relicConfirmText;
	public Animation rebornAnim;




	void Start () {
	}


	public void initRelicSelectPanel(){
		// Registers one pooled revive effect so playReactiveAnim has an instance to play later.
		SLGameObjectPool.Instance.RegisterPoolingObject(PersistentSingleton<SLEffectManager>.Instance.commonEffectRevive, 1);

		if (PersistentSingleton<SDGameManager>.Instance.DEBUG_KEEP_SIX_KNIGHT) {
			relicConfirmText.text = SDGameManager.T("ReincarnateTextSix") + "\n\n";
		} else {
			relicConfirmText.text = SDGameManager.T("ReincarnateText") + "\n\n";
		}

		relicConfirmText.text += SDGameManager.T("ElfStoneCalcuInfo") + "\n";
		relicConfirmText.text += getElfInfo() + "\n\n";
		relicConfirmText.text +=  SDGameManager.T("ConfirmRebornText");

		checkElfStoneCompensation();
	}

	public void checkElfStoneCompensation()
	{
		int dimension = PersistentSingleton<SDDataManager>.Instance.GetDimension();
		// A player who has never been reborn has nothing to compensate, so the flag is marked as
		// handled right away.
		if(dimension  == 0 )
		{
			PersistentSingleton<SDDataManager>.Instance.settingData.GetElfStoneCompensation = 1;
		}

		if(PersistentSingleton<SDDataManager>.Instance.settingData.GetElfStoneCompensation == 1)
		{
			return;
		}
      
		int passLv = PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel();
		// The offer grows with the square of the dimension: passLv 150 at dimension 2 gives 150 ×
		// 2 × 2 = 600 stones.
		Number compensationStoneNum = new Number(passLv) * (float)dimension * (float)dimension;
		string text=  string.Format(SDGameManager.T("ElfStoneCompensation"),compensationStoneNum.ToString());

		SLPopoutController.CreatePopoutAlertLong(string.Empty, text, 901, true,SLPopoutController.PopoutWindowAlertType.ConfrimOrCancel,
			delegate(SLPopoutController c, SLPopoutController.PopoutWindowAlertActionType a) {
				if(a == SLPopoutController.PopoutWindowAlertActionType.OnConfirm)
				{
					PersistentSingleton<SDDataManager>.Instance.addElfStoneNum(compensationStoneNum);
					// The flag is set only on confirm, so cancelling leaves it at 0 and the offer
					// reappears on the next init or confirm tap.
					PersistentSingleton<SDDataManager>.Instance.settingData.GetElfStoneCompensation = 1;

				}
		}, "con");

	}


	public string getElfInfo(){
		string str = string.Empty;
		Number elfStoneNum = Number.Zero;
		str = string.Empty;
		int maxPassLv = PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel();
		int dimension = PersistentSingleton<SDDataManager>.Instance.GetDimension();

		// One stone per level above 90, floored at zero: level 135 gives 45.
		int lvNum = maxPassLv - 100 + 10;
		if(lvNum < 0)
			lvNum = 0;
		str += SDGameManager.T("ElfStone_CurrLv")+maxPassLv+"->"+SDGameManager.T("ElfStone")+getTextColor("green",lvNum+"")+"\n";
		int star5NumKnights = PersistentSingleton<SDDataManager>.Instance.getStar5KnightsNum();
		int star5KnightStones = star5NumKnights/2;
		str += SDGameManager.T("ElfStone_5StarKnightsNum")+star5NumKnights+"->"+SDGameManager.T("ElfStone")+getTextColor("green",star5KnightStones+"")+"\n";
		int star5MaxLvKnights = PersistentSingleton<SDDataManager>.Instance.getStar5MaxLvKnightsNum();
		int maxLvKnightStones = star5MaxLvKnights;
		str += SDGameManager.T("ElfStone_MaxLvKnightsNum")+star5MaxLvKnights+"->"+SDGameManager.T("ElfStone")+getTextColor("green",maxLvKnightStones+"")+"\n";
		Number coin = PersistentSingleton<SDDataManager>.Instance.GetCoin();
		// One stone per million coins, capped at 100.
		Number goldStones = coin/1000f/1000f;
		if(goldStones > 100) goldStones = new Number(100);
		str += SDGameManager.T("ElfStone_GoldNum")+coin+"->"+SDGameManager.T("ElfStone")+getTextColor("green",goldStones+"")+"\n";
		int guildLv = PersistentSingleton<SDDataManager>.Instance.getMainCastleLevel();
		int guildStones = guildLv/3;
		str += SDGameManager.T("ElfStone_GuildNum")+guildLv+"->"+SDGameManager.T("ElfStone")+getTextColor("green",guildStones+"")+"\n";
		int potionNum = PersistentSingleton<SDDataManager>.Instance.getAchievementDataByType("forgePotion");
		int potionStones = potionNum/30;
		str += SDGameManager.T("ElfStone_ForgePotionNum")+potionNum+"->"+SDGameManager.T("ElfStone")+getTextColor("green",potionStones+"")+"\n";
		int maxEquipNum = PersistentSingleton<SDDataManager>.Instance.getStar5EquipmentsNum();
		int equipStones = maxEquipNum/10;
		str += SDGameManager.T("ElfStone_MaxLvEquipNum")+maxEquipNum+"->"+SDGameManager.T("ElfStone")+getTextColor("green",equipStones+"")+"\n";

		// Example: level 135 (45), 5 five-star knights (2), 1 max-level knight (1), 3,000,000
		// coins (3), castle level 7 (2), 60 potions (2) and 25 equipment (2) sum to 57, times 4 is
		// 228.
		elfStoneNum = lvNum + star5KnightStones + maxLvKnightStones + goldStones + guildStones + potionStones + equipStones;

		// The multiplier uses integer division truncating toward zero: level 135 gives 35/10 + 1 =
		// 4, level 95 gives 0 + 1 = 1, and level 90 or below gives 0, which wipes the whole total.
		elfStoneNum *= (float)Mathf.Max(0,(maxPassLv - 100)/10 + 1);
		str += string.Format(SDGameManager.T("ElfStone_Dimension_Text"),Mathf.Max(0,(maxPassLv - 100)/10 + 1)) +"\n";
		str+="<color=#FF7660>"+SDGameManager.T("ElfStoneAvailable")+":"+elfStoneNum+"</color>";
		return str;
	}


	public void confirmReactiveBtnTapped(){


		// Rebirth is blocked until the compensation offer has been accepted; tapping only reopens
		// that popup.
		if(PersistentSingleton<SDDataManager>.Instance.settingData.GetElfStoneCompensation == 0)
		{
			checkElfStoneCompensation();
			return;
		}
		playReactiveAnim();
		StartCoroutine(IEReactiveAnim());
	}

	public IEnumerator IEReactiveAnim(){
		rebornAnim.gameObject.SetActive(true);
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(9);

		// The panel is hidden after 3 seconds, and the data is cleared behind the effect before
		// the scene loads.
		yield return new WaitForSeconds(3);
		gameObject.GetComponent<CanvasGroup>().alpha = 0;
		clearData();
		yield return new WaitForSeconds(1.5f);

		PersistentSingleton<SDDataManager>.Instance.settingData.openSceneAnimPlayed = 0;
        SLLoadingSceneController.LoadScene("new");
        SLLoadingSceneController.loadingScenePreAnimationName = string.Empty;

        this.gameObject.SetActive(false);
	}



	public void clearData(){
		// The award must come first because it reads the current pass level, coins, knights and
		// other progress; SetMaxPassLevel(1) below would otherwise drop the level part and the
		// multiplier to zero.
		addElfStone();
		RTHirePanel hirePanel = _league.hirePanel.GetComponent<RTHirePanel>();
        PersistentSingleton<SDDataManager>.Instance.resetPlayerData();
        PersistentSingleton<SDDataManager>.Instance.SetMaxPassLevel(1);
		// The new dimension is read back immediately from the value stored before this call.
		PersistentSingleton<SDDataManager>.Instance.SetDimension(PersistentSingleton<SDDataManager>.Instance.GetDimension()+1);
		_reactiveDoor.initReactiveDoor();

        PersistentSingleton<SDDataManager>.Instance.settingData.JobsLockState = 0;
		PersistentSingleton<SDDataManager>.Instance.settingData.ForgeLockState = 0;
        // The refresh timestamps are reset to fixed old values, each in its own format (14 digits
        // for the first and last, 8 for the goods one).
        PersistentSingleton<SDDataManager>.Instance.settingData.missionRefreshTime = "19700101000000";
		PersistentSingleton<SDDataManager>.Instance.settingData.goodsRefreshTime = "19700101";
		PersistentSingleton<SDDataManager>.Instance.settingData.employersRefreshTime = "19700101000000";


		// SetupDatas runs after every reset above, so it works from the cleared state.
		PersistentSingleton<SDDataManager>.Instance.SetupDatas();
		if(homeScene)
		{
			homeScene.refreshRedDots();
		}
    }

    public void addElfStone(){
		Number elfStoneNum = Number.Zero;
		int maxPassLv = PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel();
		int lvNum = maxPassLv - 100 + 10;
		if(lvNum < 0)
			lvNum = 0;
		int star5NumKnights = PersistentSingleton<SDDataManager>.Instance.getStar5KnightsNum();
		int star5KnightStones = star5NumKnights/2;
		int star5MaxLvKnights = PersistentSingleton<SDDataManager>.Instance.getStar5MaxLvKnightsNum();
		int maxLvKnightStones = star5MaxLvKnights;
		Number coin = PersistentSingleton<SDDataManager>.Instance.GetCoin();
		Number goldStones = coin/1000f/1000f;
		if(goldStones > 100) goldStones = new Number(100);
		int guildLv = PersistentSingleton<SDDataManager>.Instance.getMainCastleLevel();
		int guildStones = guildLv/3;
		int potionNum = PersistentSingleton<SDDataManager>.Instance.getAchievementDataByType("forgePotion");
		int potionStones = potionNum/30;
		int maxEquipNum = PersistentSingleton<SDDataManager>.Instance.getStar5EquipmentsNum();
		int equipStones = maxEquipNum/10;
		elfStoneNum = lvNum + star5KnightStones + maxLvKnightStones + goldStones + guildStones + potionStones + equipStones;
		elfStoneNum *= (float)Mathf.Max(0,(maxPassLv - 100)/10 + 1);
		PersistentSingleton<SDDataManager>.Instance.addElfStoneNum(elfStoneNum);
	}

	public void closeBtnTapped(){
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
		if(homeScene)
        {
			homeScene.refreshHomeInfo();
        }
	}

	public void playReactiveAnim(){
		PersistentSingleton<SLEffectManager>.Instance.playCommonEffectRevive(new Vector3(0f,0f,200f));

	}

	/// <summary>
	/// Only red, green and blue are recognised; any other name returns an empty string and the text
	/// is dropped.
	/// </summary>
	public string getTextColor(string color,string txt){
		string str = string.Empty;
		if(color == "red"){
			str = "<color=#FF0000FF>"+txt+"</color>";
		}else if(color == "green"){
			str = "<color=#68C26CFF>"+txt+"</color>";
		}else if(color == "blue"){
			str = "<color=#3485FFFF>"+txt+"</color>";
		}
		return str;	
	}



}
