using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs a tutorial tour: an overlay shows the current event's hint and puts the highlight frame
/// on the event's object. Tapping the overlay (the highlighted spot) moves on to the next event;
/// after the last one the overlay closes. Each event's onEventEnd runs as the player leaves it,
/// after the overlay has closed when it was the last, so it may start the next stage. Starting a
/// tour while one runs replaces it.
/// </summary>
public class SLPopoutIntro : MonoBehaviour
{
	public Transform introLayer;
	public Text hintText;
	public Transform highlight;

	private SLTutorial currentTut;
	private int currentEventIndex;

	void Awake()
	{
		introLayer.gameObject.SetActive(false);
	}

	public void StartTut(SLTutorial tut)
	{
		if (tut == null || tut.events.Count == 0) {
			return;
		}
		currentTut = tut;
		introLayer.gameObject.SetActive(true);
		showEvent(0);
	}

	/// <summary>
	/// The overlay's tap. Ignored when no tour runs.
	/// </summary>
	public void nextBtnTapped()
	{
		if (currentTut == null) {
			return;
		}
		SLTutorialEvent tutEvent = currentTut.events[currentEventIndex];
		SLTutorial tut = currentTut;
		if (currentEventIndex + 1 >= tut.events.Count) {
			currentTut = null;
			hintText.text = string.Empty;
			introLayer.gameObject.SetActive(false);
			tutEvent.onEventEnd.Invoke();
			return;
		}
		tutEvent.onEventEnd.Invoke();
		// onEventEnd may have started another tour; then that one is shown already.
		if (currentTut == tut) {
			showEvent(currentEventIndex + 1);
		}
	}

	private void showEvent(int index)
	{
		currentEventIndex = index;
		SLTutorialEvent tutEvent = currentTut.events[index];
		hintText.text = SDGameManager.T(tutEvent.hintKey);
		bool hasTarget = tutEvent.positionTransform != null;
		highlight.gameObject.SetActive(hasTarget);
		if (hasTarget) {
			highlight.position = tutEvent.positionTransform.position;
		}
	}
}
