using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using GameDataEditor;

/// <summary>
/// The congress hall, whose first congressNpcNum NPCs (the ones the red dots check) offer side
/// targets. Each init first refreshes the offers: once the guide targets are done and
/// missionRefreshMinutes have passed since missionRefreshTime, every congress NPC without a target
/// gets a new random side target (a target row that can be cancelled and is not a main mission)
/// and the state MissionCanDispatch. Then it shows the hall level and one row an NPC, copied from
/// npcItemPrefab.
/// </summary>
public class RTCongressPanel : MonoBehaviour
{
	public Text hallLvText;
	public Text npcItemPrefab;
	public Transform npcParent;
	public int congressNpcNum = 3;
	public int missionRefreshMinutes = 60;

	private List<Text> npcItems = new List<Text>();

	public void initCongressPanel()
	{
		refreshNpcTargets();

		hallLvText.text = SDGameManager.T("LV.") + PersistentSingleton<SDDataManager>.Instance.getDecoCongressHallLv();

		npcItemPrefab.gameObject.SetActive(false);
		while (npcItems.Count < congressNpcNum) {
			Text item = Instantiate(npcItemPrefab, npcParent);
			item.gameObject.SetActive(true);
			npcItems.Add(item);
		}
		for (int i = 0; i < congressNpcNum; i++) {
			npcItems[i].text = SDGameManager.T("NPC_NAME_" + (i + 1)) + ": " + getNpcStateText(i);
		}
	}

	/// <summary>
	/// The tap on an NPC's offer (npcIndex 0-based): its target joins the target list, with its
	/// progress from 0, and the NPC goes on the mission. An NPC without an offer takes nothing.
	/// </summary>
	public void acceptTargetBtnTapped(int npcIndex)
	{
		SDDataManager dataManager = PersistentSingleton<SDDataManager>.Instance;
		if (dataManager.getNpcState(npcIndex) != SDConstants.NPCState.MissionCanDispatch || !dataManager.checkIfNpcCanDispatchTarget(npcIndex)) {
			return;
		}
		int targetId = getNpcTargetId(npcIndex);
		List<Dictionary<string, string>> targetDatas = dataManager.ReadFromCSV("target");
		for (int i = 0; i < targetDatas.Count; i++) {
			Dictionary<string, string> targetData = targetDatas[i];
			if (dataManager.getInteger(targetData["id"]) == targetId) {
				string[] missions = targetData["mission"].Split(',');
				dataManager.addToTargetList(targetId, missions[0], dataManager.getInteger(missions[1]), targetData["type"], npcIndex);
				dataManager.setNpcState(npcIndex, SDConstants.NPCState.MissionDispatched);
				break;
			}
		}
		initCongressPanel();
	}

	/// <summary>
	/// Uses the same gate as the red dots (tut_deco done and the guide targets finished). An NPC on
	/// a mission keeps it; an offer not taken is replaced. missionRefreshTime keeps the time of the
	/// last refresh, like employersRefreshTime, so the epoch value set at rebirth is always due.
	/// </summary>
	private void refreshNpcTargets()
	{
		SDDataManager dataManager = PersistentSingleton<SDDataManager>.Instance;
		if (dataManager.settingData.tut_deco != 1 || !dataManager.checkIfPlayerFinishGuideTarget()) {
			return;
		}
		DateTime now = dataManager.getMyCurrTime();
		DateTime lastRefreshTime;
		if (DateTime.TryParseExact(dataManager.settingData.missionRefreshTime, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out lastRefreshTime)
			&& now < lastRefreshTime.AddMinutes(missionRefreshMinutes)) {
			return;
		}

		List<int> offerIds = getOfferTargetIds();
		if (offerIds.Count == 0) {
			return;
		}
		List<GDENpcData> npcs = dataManager.getNpcs();
		for (int i = 0; i < congressNpcNum && i < npcs.Count; i++) {
			SDConstants.NPCState state = dataManager.getNpcState(i);
			if ((state == SDConstants.NPCState.Idle || state == SDConstants.NPCState.MissionCanDispatch) && dataManager.checkIfNpcCanDispatchTarget(i)) {
				dataManager.setNpcTargetId(i, offerIds[UnityEngine.Random.Range(0, offerIds.Count)]);
				dataManager.setNpcState(i, SDConstants.NPCState.MissionCanDispatch);
			}
		}
		dataManager.settingData.missionRefreshTime = now.ToString("yyyyMMddHHmmss");
	}

	private List<int> getOfferTargetIds()
	{
		List<int> ids = new List<int>();
		List<Dictionary<string, string>> targetDatas = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("target");
		for (int i = 0; i < targetDatas.Count; i++) {
			Dictionary<string, string> targetData = targetDatas[i];
			if (PersistentSingleton<SDDataManager>.Instance.getInteger(targetData["canBeCancel"]) == 1
				&& PersistentSingleton<SDDataManager>.Instance.getInteger(targetData["isMainMission"]) == 0) {
				ids.Add(PersistentSingleton<SDDataManager>.Instance.getInteger(targetData["id"]));
			}
		}
		return ids;
	}

	private string getNpcStateText(int npcIndex)
	{
		SDConstants.NPCState state = PersistentSingleton<SDDataManager>.Instance.getNpcState(npcIndex);
		if (state == SDConstants.NPCState.MissionCanDispatch) {
			return getTargetName(getNpcTargetId(npcIndex));
		} else if (state == SDConstants.NPCState.MissionDispatched) {
			return SDGameManager.T("CurrentQuests");
		} else if (state == SDConstants.NPCState.MissionDone) {
			return SDGameManager.T("GotRewards");
		}
		return SDGameManager.T("Idle");
	}

	/// <summary>
	/// npcIndex is 0-based against keys "NPC1" and so on, as in setNpcTargetId.
	/// </summary>
	private int getNpcTargetId(int npcIndex)
	{
		foreach (GDENpcData npcData in PersistentSingleton<SDDataManager>.Instance.getNpcs()) {
			if (npcData.Key == "NPC" + (npcIndex + 1)) {
				return npcData.targetId;
			}
		}
		return 0;
	}

	private string getTargetName(int targetId)
	{
		List<Dictionary<string, string>> targetDatas = PersistentSingleton<SDDataManager>.Instance.ReadFromCSV("target");
		for (int i = 0; i < targetDatas.Count; i++) {
			if (PersistentSingleton<SDDataManager>.Instance.getInteger(targetDatas[i]["id"]) == targetId) {
				return SDGameManager.T(targetDatas[i]["name"]);
			}
		}
		return string.Empty;
	}
}
