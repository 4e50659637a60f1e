/*
 * Debug handlers that change the player's stores through SDDataManager: fixed coin amounts built
 * as Number from digit strings, gems, ad tickets, a full wipe of saved data, and simulated online
 * time. The simulated-time handlers add the seconds to online time and take wood, stone and copper
 * as each mine speed times the seconds. When any yield is nonzero, they show a reward popup and
 * add the three amounts.
 */
using UnityEngine;


public class RTDebugManager : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}

	public void addCoin10 (){
		// Adds 10^6 coin; the other coin handlers add 10^9, 10^12 and 10^15.
		PersistentSingleton<SDDataManager>.Instance.AddCoin(new Number("1000000"));
	}

	public void addCoin100 (){
		PersistentSingleton<SDDataManager>.Instance.AddCoin(new Number("1000000000"));

	}

	public void addTicket100 (){
		PersistentSingleton<SDDataManager>.Instance.changeAdsTicketsNum(100);
	}


	public void addCoin1000 (){
		PersistentSingleton<SDDataManager>.Instance.AddCoin(new Number("1000000000000"));
	}

	public void addCoin1000000 (){
		PersistentSingleton<SDDataManager>.Instance.AddCoin(new Number("1000000000000000"));
	}

	public void addGem10 (){
		PersistentSingleton<SDDataManager>.Instance.ChangeGem(10000);

	}

	public void add1minDispatchResource (){
		int timeSeconds=60;
		PersistentSingleton<SDDataManager>.Instance.ChangePlayerOnlineTime(timeSeconds);
		// Speeds are multiplied by seconds, so a wood speed of 5 over 60 s yields 300.
		int yieldWood=PersistentSingleton<SDDataManager>.Instance.getWoodMineSpeed()*timeSeconds;
		int yieldStone=PersistentSingleton<SDDataManager>.Instance.getStoneMineSpeed()*timeSeconds;
		int yieldCopper=PersistentSingleton<SDDataManager>.Instance.getCopperMineSpeed()*timeSeconds;

		// With all three yields zero, neither the popup nor any resource change happens.
		if(yieldWood!=0||yieldStone!=0||yieldCopper!=0)
		{
			SLPopoutController.CreateMaterialRewardsPopoutAlert(SDGameManager.T("YouGetRewards"),string.Empty,string.Empty+new Number(yieldWood),string.Empty+new Number(yieldStone),string.Empty+new Number(yieldCopper),901, true,SLPopoutController.PopoutWindowAlertType.ConfrimMessage,null,"Windows/PopoutMaterialRewardConfirmCon");
			PersistentSingleton<SDDataManager>.Instance.changeWoodNum(yieldWood);
			PersistentSingleton<SDDataManager>.Instance.changeStoneNum(yieldStone);
			PersistentSingleton<SDDataManager>.Instance.changeCopperNum(yieldCopper);
		}
	}

	public void clearDataBtnTapped(){
		// Clears every PlayerPrefs key, then resets online time and clears the saved GDE data.
		PlayerPrefs.DeleteAll();
		PersistentSingleton<SDDataManager>.Instance.resetPlayerOnlineTime();
        GameDataEditor.GDEDataManager.ClearSaved();
    }

	public void add1hourDispatchResource (){
		// Same steps as the 1-minute handler with 3600 s, so a wood speed of 5 yields 18000.
		int timeSeconds=3600;
		PersistentSingleton<SDDataManager>.Instance.ChangePlayerOnlineTime(timeSeconds);
		int yieldWood=PersistentSingleton<SDDataManager>.Instance.getWoodMineSpeed()*timeSeconds;
		int yieldStone=PersistentSingleton<SDDataManager>.Instance.getStoneMineSpeed()*timeSeconds;
		int yieldCopper=PersistentSingleton<SDDataManager>.Instance.getCopperMineSpeed()*timeSeconds;

		if(yieldWood!=0||yieldStone!=0||yieldCopper!=0)
		{
			SLPopoutController.CreateMaterialRewardsPopoutAlert(SDGameManager.T("YouGetRewards"),string.Empty,string.Empty+new Number(yieldWood),string.Empty+new Number(yieldStone),string.Empty+new Number(yieldCopper),901, true,SLPopoutController.PopoutWindowAlertType.ConfrimMessage,null,"Windows/PopoutMaterialRewardConfirmCon");
			PersistentSingleton<SDDataManager>.Instance.changeWoodNum(yieldWood);
			PersistentSingleton<SDDataManager>.Instance.changeStoneNum(yieldStone);
			PersistentSingleton<SDDataManager>.Instance.changeCopperNum(yieldCopper);
		}
	}
}
