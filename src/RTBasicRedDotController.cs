/*
 * Base class for red-dot badges. Subclasses override CheckRedDot to decide whether the dot should
 * show. showRedDot and hideRedDot set isShowRedDot, then refreshRedDotState turns the redDot
 * object on or off to match.
 */
using UnityEngine;

public class RTBasicRedDotController : MonoBehaviour {

	public Transform redDot;
	public bool isShowRedDot = false;

	void Start () {
		
	}

	public virtual void CheckRedDot()
	{

	}
	public void refreshRedDotState(){
		if (isShowRedDot) {
			redDot.gameObject.SetActive(true);
			// When the dot is shown, its DOTweenAnimation is restarted if it has one, so the
			// animation replays on each show.
			DG.Tweening.DOTweenAnimation doTween = redDot.GetComponent<DG.Tweening.DOTweenAnimation> ();
			if (doTween != null) {
				doTween.DORestart (false);
			}
		} else {
			redDot.gameObject.SetActive (false);
		}
	}

	public void showRedDot(){
		isShowRedDot = true;
		refreshRedDotState ();
	}
	public void hideRedDot(){
		isShowRedDot = false;
		refreshRedDotState ();
	}

}
