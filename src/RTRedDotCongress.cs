/*
 * Shows the congress red dot only when the deco tutorial flag is 1 and
 * checkIfPlayerFinishGuideTarget passes. After that, any of the first three NPCs with state 1, or
 * any finished target, shows it. checkTargetDone finds the target's CSV row and reads the current
 * count. For "items" rows that count is material or potion stock; otherwise it is the NPC's target
 * progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class RTRedDotCongress : RTBasicRedDotController
{
	public RTCongressPanel congressPanel;

	public override void CheckRedDot(){
		hideRedDot ();
		// congressPanel must be assigned, and it is initialised on every check before any state is
		// read.
		congressPanel.initCongressPanel ();
		if (PersistentSingleton<SDDataManager>.Instance.settingData.tut_deco == 1) {
			if (PersistentSingleton<SDDataManager>.Instance.checkIfPlayerFinishGuideTarget ()) {
				List<GameDataEditor.GDENpcData> npcs = PersistentSingleton<SDDataManager>.Instance.getNpcs ();
				// Exactly three entries are read, so getNpcs must return at least three.
				for(int i = 0;i < 3; i ++){
					GameDataEditor.GDENpcData npcData = npcs[i];
					if(npcData.state == 1){
						showRedDot ();
						return;
					}
				}
				List<GameDataEditor.GDETargetData> targets = PersistentSingleton<SDDataManager>.Instance.getTargets();
				for(int j = 0;j < targets.Count; j ++){
					GameDataEditor.GDETargetData target = targets[j];
					if(checkTargetDone(target.id,target.NPCID)){
						showRedDot ();
						break;
					}
				}
			}
		}
	}

	public bool checkTargetDone(int id, int npcId){
		bool isDone = false;
		int currTargetNum = 0;
		int reqTargetNum = 0;
		string mission = string.Empty;
		List<Dictionary<string,string>> targetData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("target");
		for (int i = 0;i < targetData.Count; i ++) {
			Dictionary<string,string> targetDetail = targetData [i];
			if (PersistentSingleton<SDDataManager>.Instance.getInteger (targetDetail ["id"]) == id) {

				mission = targetDetail ["mission"];
				if (targetDetail ["type"] == "items") {
					// An items mission has the fields kind, item id and required count. For
					// example, material,5,20 compares the stock of material 5 with 20.
					string[] missionFields = targetDetail ["mission"].Split (',');
					reqTargetNum = PersistentSingleton<SDDataManager>.Instance.getInteger (missionFields [2]);
					if (missionFields [0] == "material") {
						currTargetNum = PersistentSingleton<SDDataManager>.Instance.getMaterialNum (PersistentSingleton<SDDataManager>.Instance.getInteger (missionFields [1]));
					} else if (missionFields [0] == "potion") {
						currTargetNum = PersistentSingleton<SDDataManager>.Instance.getPotionNum (PersistentSingleton<SDDataManager>.Instance.getInteger (missionFields [1]));
					}
				} else {
					currTargetNum = PersistentSingleton<SDDataManager>.Instance.getTargetProgressNum (npcId);
				}
				break;
			}
		}
		// The required count always comes from the mission's third comma field, so the target id
		// needs a CSV row whose mission has at least three fields.
		reqTargetNum =  getTagetReqNum(mission);
		if(currTargetNum >= reqTargetNum){
			isDone = true;
		}else{
			isDone = false;
		}
		return isDone;
	}

	public int getTagetReqNum(string targetMission){
		string[] missionFields = targetMission.Split(',');
		return PersistentSingleton<SDDataManager>.Instance.getInteger(missionFields[2]);
	}
}
