/*
 * Sets up one purchase tile from its productIndex: a first-time flag for that product chooses one
 * of two six-entry gem tables, a backdrop sprite and a title and caption. productIndex must be 0
 * to 5 to match both arrays.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTSinglePurchase : MonoBehaviour {

    public int productIndex;
    public Text titleText;
    public Image gemBg;
    public Sprite[] bgSps;
    public int gemNum;
    public Text gemNumText;

	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// Inits the single purchase.
	/// </summary>
	public void initSinglePurchase(){

        int[] gemNumArr = { 60, 300, 680, 980, 3280, 6480 };
        int[] ben = {8, 38, 128, 168, 588, 1288 };
        // A state of 0 selects the first table, sprite 0 and the first-charge labels; any other
        // value selects the second table, sprite 1 and the "Hot" label.
        int firstTimeState = PersistentSingleton<SDDataManager>.Instance.playerData.firstTimeChargeStates[productIndex];

        if (firstTimeState == 0) {// 第一次充值双倍
            gemNum = gemNumArr[productIndex];
            titleText.text = "<color=#FFE35A>" + SDGameManager.T("首充双倍") + "</color>";
            gemBg.sprite = bgSps[0];
            gemNumText.text = SDGameManager.T("首充赠") + "\n<color=#FFFFFF>②</color> x" + gemNum;
        } else {
            gemNum = ben[productIndex];
            titleText.text = "<color=#FFFFFF>" + SDGameManager.T("Hot") + "</color>";
            gemBg.sprite = bgSps[1];
            gemNumText.text = SDGameManager.T("赠") + "\n<color=#FFFFFF>②</color> x" + gemNum;
        }

	}
}
