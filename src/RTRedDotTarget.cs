/*
 * Drives the target red dot from the player's target list. An empty list hides it. Otherwise the
 * dot shows with sprite 1 and the target count, and the first target's description is filled from
 * the "target" CSV row. If any target is already done, the sprite switches to 0 and the count is
 * cleared. Mission strings in that CSV are comma-separated as kind, id and required number.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine.UI;

public class RTRedDotTarget : RTBasicRedDotController
{
    public Text targetNumText;
	public Text firstTargetNameText;
	public Image redotImg;
	/// <summary>
	/// The array needs at least two entries: index 1 marks open targets and index 0 marks a
	/// finished one.
	/// </summary>
	public Sprite[] redDotSprites;

    public override void CheckRedDot() 
	{
		Debug.Log("Pelnolix CheckRedDot:Target");
		hideRedDot();
		List<GDETargetData> targets =	PersistentSingleton<SDDataManager>.Instance.getTargets();
		if (targets.Count == 0) {
			hideRedDot();
		} else {
			redotImg.sprite = redDotSprites [1];
			showRedDot ();
					
			targetNumText.text = targets.Count + string.Empty;

			List<Dictionary<string, string>> shopDatas = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("target");
			for (int j=0; j<shopDatas.Count; j++) {
				Dictionary<string, string> shopData = shopDatas [j];
				// Only targets[0] is described. The loop stops at its row, and nothing is written
				// when no row matches.
				if (PersistentSingleton<SDDataManager>.Instance.getInteger (shopData ["id"]) == targets [0].id) {
					string descriptionStr = SDGameManager.T(shopData ["description"]);

					string mission = shopData ["mission"];
					string[] missionSplits = shopData ["mission"].Split (',');
					int reqId = getTagetReqId (mission);
					int reqNum = getTagetReqNum (mission);
					// A mission "potion,3,5" gives id 3, number 5 and the potion name for id 3,
					// which replace {0} and {1} in the translated description.
					string reqName = getTagetReqName (reqId, missionSplits[0]);

					descriptionStr = descriptionStr.Replace ("{0}", reqName);
					descriptionStr = descriptionStr.Replace ("{1}", reqNum.ToString ());
					firstTargetNameText.text = descriptionStr;
					break;
				}
			}

			// The first finished target wins and overrides the sprite and count set above.
			for(int i = 0 ; i < targets.Count ; i ++) {
				GDETargetData achieveData = targets [i];
				if (checkTargetDone (achieveData.id, achieveData.NPCID)) {
					redotImg.sprite = redDotSprites [0];
					targetNumText.text = string.Empty;
					break;
				}
			}	        
		}
			
    }


	/// <summary>
	/// Finds the CSV row for id. An "items" row counts what the player holds of the kind named in
	/// its first field, and any other type uses the progress stored for npcId. The target is done
	/// when that count reaches the mission's third field.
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
					}else if(missionSplits[0] =="castleLv"){
						haveNum = PersistentSingleton<SDDataManager>.Instance.getMainCastleLevel ();
					}else if(missionSplits[0] =="passLv"){
						haveNum = PersistentSingleton<SDDataManager>.Instance.GetMaxPassLevel();
					}else if(missionSplits[0] =="upgradeWood"){
						haveNum = PersistentSingleton<SDDataManager>.Instance.getWoodMineLv ();
					}else if(missionSplits[0] =="unlockJobs"){
						// The unlock kinds compare the stored lock state number with the required
						// number.
						haveNum = PersistentSingleton<SDDataManager>.Instance.settingData.JobsLockState;
					}else if(missionSplits[0] =="unlockForge"){
						haveNum = PersistentSingleton<SDDataManager>.Instance.settingData.ForgeLockState;
					}else if(missionSplits[0] =="exchangeMaterial"){
						haveNum = PersistentSingleton<SDDataManager>.Instance.settingData.ExchangeMaterialState;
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
		}  else {
			finished = false;
		}


		return finished;
	}



	public int getTagetReqId(string targetMission){
		string[] missionSplits = targetMission.Split(',');
        return PersistentSingleton<SDDataManager>.Instance.getInteger(missionSplits [1]);
        
	}

	/// <summary>
	/// Potion and material ids resolve to names, and a kind containing "hire" is translated after
	/// dropping its first four characters. Kinds containing "forge", and "killBoss", show the id as
	/// text. Any other kind gives an empty string.
	/// </summary>
	public string getTagetReqName(int id,string type){
		string reqName = string.Empty;
		if (type == "potion") {
			reqName = PersistentSingleton<SDDataManager> .Instance.getPotionNameById (id);
		} else if(type == "material"){			
			reqName = PersistentSingleton<SDDataManager> .Instance.getMaterialNameById (id);
		}else if(type.Contains("hire")){			
			reqName = SDGameManager.T(type.Substring(4));
		}else if(type.Contains("forge")){			
			reqName = (id)+string.Empty;
		} else if(type == "killBoss"){
			reqName = (id) + string.Empty;
		} 
		return reqName;
	}

	/// <summary>
	/// The mission needs at least three comma fields, or indexing throws IndexOutOfRangeException.
	/// </summary>
	public int getTagetReqNum(string targetMission){
		string[] missionSplits = targetMission.Split(',');
		return PersistentSingleton<SDDataManager>.Instance.getInteger(missionSplits[2]);

	}
}
