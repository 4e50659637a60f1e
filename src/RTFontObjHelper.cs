/*
 * On Start, activates the cnTrans objects for Simplified or Traditional Chinese, or the enTrans
 * objects for English, per I2 Localization's current language; nothing is ever deactivated.
 */
using UnityEngine;
using I2.Loc;

public class RTFontObjHelper : MonoBehaviour {
	public Transform[] cnTrans;
	public Transform[] enTrans;

	void Start () {
		refreshState();
	}

	public void refreshState(){

		if (LocalizationManager.CurrentLanguage=="Chinese (Simplified)"||LocalizationManager.CurrentLanguage=="Chinese (Traditional)")
		{
			foreach (Transform trs in cnTrans)
			{
				trs.gameObject.SetActive(true);
			}
		}else if (LocalizationManager.CurrentLanguage=="English")
		{
			foreach (Transform trs in enTrans)
			{
				trs.gameObject.SetActive(true);
			}
		}
	}
}
