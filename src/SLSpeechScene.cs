/*
 * Plays a list of text lines one after another with fade in and out, optionally scrolling a
 * background first, then fires an optional event and hides itself. ShowSpeechScene stores the
 * lines and event in static fields, which all instances share, and starts the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class SLSpeechScene : MonoBehaviour {
	public Text speechText;
	public static List<string> speeches = new List<string>();
	public bool isScroll;
	public bool scrollDirIsUp;
	protected static UnityEvent eve;
	public Transform bgImage;
	//滚动认为需要固定的距离
	public float scrollDistance = 30;

	//Speech 渐入渐出后是否消失
	public bool isFade = true;

	void Start () {
		speechText.text = string.Empty;
	}

	public void ShowSpeechScene(List<string> sps, UnityEvent e)
	{
		speeches = sps;
		eve = e;
		StartCoroutine (IEStartSpeech());

	}

	/// <summary>
	/// Each line takes 3 seconds (2.5 + 0.5). Three lines with scrolling run 1.5 + 9 + 2 = 12.5
	/// seconds before the event fires. The 5-second scroll tween runs alongside the lines.
	/// </summary>
	public IEnumerator IEStartSpeech()
	{
		Color speechTextColor = speechText.color;
		Color clearColor = speechTextColor;
		clearColor.a = 0;
		// Text starts fully transparent, so the first DOFade(1, 2) fades in from invisible.
		speechText.color = clearColor;

		//开始滚动
		if (isScroll) {
			yield return new WaitForSeconds (1.5f);
			if (scrollDirIsUp) {
				bgImage.DOLocalMove (bgImage.localPosition + new Vector3 (0, scrollDistance, 0), 5);
			} else {
				bgImage.DOLocalMove (bgImage.localPosition - new Vector3 (0, scrollDistance, 0), 5);
			}
		}

		foreach (var s in speeches) {
            
			speechText.text = s;
			speechText.DOFade (1, 2);
			yield return new WaitForSeconds (2.5f);
			speechText.DOFade(0, 0.5f);
			yield return new WaitForSeconds (0.5f);
		}

		yield return new WaitForSeconds (2f);
		if (isFade) {
			// Needs a CanvasGroup on this object whenever isFade is set.
			this.transform.GetComponent<CanvasGroup>().DOFade(0,2);
		}
		if (eve != null) {
			// The event fires as the 2-second fade begins, before the object is deactivated.
			eve.Invoke ();
		}
		yield return new WaitForSeconds (2f);
		if (isFade) {
			this.gameObject.SetActive (false);
		}
	}
}
