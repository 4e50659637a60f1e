/*
 * Shows the red dot when any unclaimed achievement has met its requirement. For each unclaimed
 * achievement, getAchieveFinshed finds its row in the achievement CSV. It then compares the
 * player's count for that row's achieveType with achieveNum.
 */
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;

public class RTRedDotAchievement : RTBasicRedDotController
{
	public bool isAchieveFinished = false;
	public bool isAchieveReceived = false;

	public override void CheckRedDot(){
		Debug.Log ("Dana CheckRedDot:Achievement");
		// Hiding first keeps the dot off when nothing qualifies, and the loop stops at the first
		// match.
		hideRedDot ();
		List<GDEAchievementData> achievements = PersistentSingleton<SDDataManager>.Instance.getAchievements();
		for(int i = 0;i < achievements.Count; i ++){
			GDEAchievementData achievementData = achievements[i];
			if(!achievementData.isRewardReceived && getAchieveFinshed(achievementData.id))
			{
				showRedDot();
				break;
			}
		}
	}
	public bool getAchieveFinshed(int id){
		bool isFinished = false;
		List<Dictionary<string,string>> achievementData = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("achievement");
		for (int i = 0;i < achievementData.Count; i ++) {
			Dictionary<string,string> achievementDetail = achievementData [i];
			if (PersistentSingleton<SDDataManager>.Instance.getInteger (achievementDetail ["id"]) == id) {
				int achieveReqNum =  PersistentSingleton<SDDataManager>.Instance.getInteger(achievementDetail["achieveNum"]);
				string achieveType = achievementDetail ["achieveType"];
				int currAchieveNum = getAchieveCurrNum(achieveType);
				// For example, achieveNum 10 with a current count of 10 counts as finished. An id
				// with no CSV row returns false.
				if(currAchieveNum >= achieveReqNum){
					isFinished = true;
				}
				break;
			}
		}
		return isFinished;
	}
	public int  getAchieveCurrNum(string type){
		int currNum = PersistentSingleton<SDDataManager>.Instance.getAchievementDataByType (type);
		return currNum;
	}
}
