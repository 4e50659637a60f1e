/*
 * On Start, sets this object's Text font size to fontSizeEN when the current language is English.
 */
using UnityEngine;
using I2.Loc;

public class RTFontSizeHelper : MonoBehaviour {
	public int fontSizeEN=15;

	void Start () {
		resizeFontEN();
	}

	public void resizeFontEN(){
		if(I2.Loc.LocalizationManager.CurrentLanguage=="English")
		{
			transform.GetComponent<UnityEngine.UI.Text>().fontSize = this.fontSizeEN;
		}
	}
}
