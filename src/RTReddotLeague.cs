/*
 * Shows the league dot for finished work waiting to be claimed. An unclaimed achievement whose
 * count has reached its requirement shows it first. Otherwise, after initCongressPanel and only
 * once tut_deco is 1 and the guide target is done, any of the first three NPCs in state 1 or any
 * finished target shows it. Each match ends the check.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDataEditor;

public class RTRedDotLeague : RTBasicRedDotController
{    
	public RTCongressPanel congressPanel;
	    
	public override void CheckRedDot() 
	{
		Debug.Log("Pelnolix CheckRedDot:League");
		hideRedDot();

		//check achieve


		List<GDEAchievementData> achieveDatas = PersistentSingleton<SDDataManager>.Instance.getAchievements ();
		for (int i = 0;i<achieveDatas.Count;i++) {
			GDEAchievementData achieveData = achieveDatas [i];
			if (achieveData.isRewardReceived == false) {
				//check reward got
				if(getAchieveFinshed(achieveData.id)){
					showRedDot ();
					return;
				}
			}
		}

		congressPanel.initCongressPanel ();

		// check reward gained
		if (PersistentSingleton<SDDataManager>.Instance.settingData.tut_deco == 1 && PersistentSingleton<SDDataManager>.Instance.checkIfPlayerFinishGuideTarget()) {
			List<GDENpcData> npcDatas = PersistentSingleton<SDDataManager>.Instance.getNpcs ();
			// This reads npcDatas[0] to [2], so the list needs at least three entries.
			for (int i=0;i<3;i++) {
				GDENpcData npcData = npcDatas [i];
				if (npcData.state == 1) {
					showRedDot();
					return;
				}
			}

			List<GDETargetData> targetDatas = PersistentSingleton<SDDataManager>.Instance.getTargets ();
			for (int i = 0;i<targetDatas.Count;i++) {
				GDETargetData achieveData = targetDatas [i];
				if (checkTargetDone (achieveData.id,achieveData.NPCID)) {
					showRedDot ();
					break;
				}
			}
		}

	}

	/// <summary>
	/// Looks up the "achievement" row by id and compares the current count for its achieveType with
	/// achieveNum. An id with no row gives false.
	/// </summary>
	public bool getAchieveFinshed(int id){
		bool finished = false;
		List<Dictionary<string, string>> shopDatas = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("achievement");
		for (int i=0; i<shopDatas.Count; i++) {
			Dictionary<string, string> shopData = shopDatas [i] ;
			if(PersistentSingleton<SDDataManager>.Instance.getInteger(shopData["id"])==id){
				int achieveReqNum = PersistentSingleton<SDDataManager>.Instance.getInteger(shopData["achieveNum"]);
				string type = shopData["achieveType"];
				if(getAchieveCurrNum(type)>=achieveReqNum){
					finished = true;
				}
				break;
			}
		}
		return finished;
	}

	public int getAchieveCurrNum(string type){
		int currNum = PersistentSingleton<SDDataManager>.Instance.getAchievementDataByType (type);
		return currNum;
	}

	/// <summary>
	/// Uses the same lookup as the target red dot, but an "items" row counts only material or
	/// potion kinds, and other kinds leave the held count at 0. For "material,5,10" with 12 held,
	/// 12 &gt;= 10 and the target is done.
	/// </summary>
	public bool checkTargetDone(int id, int npcId){
		bool finished = false;

		int haveNum = 0;
		int reqNum = 0;
		string mission = string.Empty;

		List<Dictionary<string, string>> shopDatas = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("target");
		for (int i=0; i<shopDatas.Count; i++) {
			Dictionary<string, string> shopData = shopDatas [i] ;
			if(PersistentSingleton<SDDataManager>.Instance.getInteger(shopData["id"])==id){

				mission = shopData["mission"];

				if(shopData["type"] =="items"){
					string[] missionSplits = shopData["mission"].Split(',');
					reqNum = PersistentSingleton<SDDataManager>.Instance.getInteger(missionSplits[2]);
					if(missionSplits[0] =="material"){
						haveNum = PersistentSingleton<SDDataManager>.Instance.getMaterialNum(PersistentSingleton<SDDataManager>.Instance.getInteger(missionSplits[1]));
					}else if(missionSplits[0] =="potion"){
						haveNum = PersistentSingleton<SDDataManager>.Instance.getPotionNum(PersistentSingleton<SDDataManager>.Instance.getInteger(missionSplits[1]));
					}

				}else{
					haveNum = PersistentSingleton<SDDataManager>.Instance.getTargetProgressNum(npcId);
				}
				break;
			}
		}
		reqNum = getTagetReqNum (mission);

		if (haveNum >= reqNum) {
			finished = true;
		} else {
			finished = false;
		}
		return finished;
	}



	/// <summary>
	/// The mission needs at least three comma fields; an empty mission throws
	/// IndexOutOfRangeException.
	/// </summary>
	public int getTagetReqNum(string targetMission){
		string[] missionSplits = targetMission.Split(',');
		return PersistentSingleton<SDDataManager>.Instance.getInteger(missionSplits[2]);

	}


}
