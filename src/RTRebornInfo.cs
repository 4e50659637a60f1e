/*
 * Shows the rebirth summary: the elf stone count, the rebirth count and entry buttons to the info
 * and store panels. Start subscribes to the ElfStoneNumberChanged notification, which calls the
 * method of the same name to refresh the count text. Before any rebirth (dimension 0) the store
 * entry is hidden. Afterwards, a first visit schedules the relic store tutorial and a later first
 * visit shows the share panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FenvoVan;
using LitJson;
using com.velsalia.common.item;

public class RTRebornInfo : MonoBehaviour {

	public Text elfStoneNumText;
	public Text rebornTimesText;
	public Transform rebornInfoPanel;
	public Transform rebornStorePanel;
	public SLPopoutIntro popoutIntro;
	public SLTutsManager tutsManager;
	public RTSharePanel sharePanel;
	public Transform elfStoneStore;

	void Start(){
		NotificationCenter.DefaultCenter.AddObserver(this, "ElfStoneNumberChanged");
	}

	public void initRebornInfoPanel(){
		int dimension = PersistentSingleton<SDDataManager>.Instance.GetDimension();
		// With dimension 0 only the stone count is refreshed; rebornTimesText keeps whatever it
		// last showed.
		if(dimension == 0)
		{ 
			ElfStoneNumberChanged();
			elfStoneStore.gameObject.SetActive(false);
		

		}else{
			elfStoneStore.gameObject.SetActive(true);
			ElfStoneNumberChanged();
			rebornTimesText.text = SDGameManager.T("RebornTimes")+dimension;
			// Each flag is set to 1 before its action, so each prompt appears at most once; the
			// else-if means one call shows at most one of them.
			if(PersistentSingleton<SDDataManager>.Instance.settingData.FirstTimeShowRelicStore == 0){
				PersistentSingleton<SDDataManager>.Instance.settingData.FirstTimeShowRelicStore = 1;
				StartCoroutine(IEShowRelicStoreTut());
			}else if(PersistentSingleton<SDDataManager>.Instance.settingData.FirstTimeShowShare == 0){
				PersistentSingleton<SDDataManager>.Instance.settingData.FirstTimeShowShare = 1;
				sharePanel.showSharePanel();
			}
		}

	}


	public IEnumerator IEShowRelicStoreTut(){
		yield return new WaitForSeconds(2);
		popoutIntro.StartTut(tutsManager.tut_relic_store);
	}

	public void ElfStoneNumberChanged(){
		// The null check lets the notification arrive safely when no count text is assigned.
		if(elfStoneNumText != null) {
		elfStoneNumText.text = string.Empty+PersistentSingleton<SDDataManager>.Instance.getElfStoneNum();
		}

	}

	public void rebornInfoBtntapped(){
		// Scale is set to one before fading in, and the panel is filled only after the fade
		// starts.
		rebornInfoPanel.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(rebornInfoPanel);
		RTElfInfoPanel panel = rebornInfoPanel.GetComponent<RTElfInfoPanel>();
		panel.initElfInfoPanel();
	}

	public void rebornStorebtnTapped(){
		rebornStorePanel.localScale = Vector3.one;
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(rebornStorePanel);
		RTElfStorePanel panel = rebornStorePanel.GetComponent<RTElfStorePanel>();
		panel.initElfStorePanel();
	}



}
