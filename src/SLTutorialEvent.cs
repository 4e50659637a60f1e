using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One step of a tutorial tour: a hint (a localisation key) shown at the highlighted object, and
/// what the tutorial flow does when the player has tapped on past it. positionTransform is the
/// object to highlight; without one the hint shows with no highlight.
/// </summary>
[Serializable]
public class SLTutorialEvent
{
	public string hintKey;
	public Transform positionTransform;
	public UnityEvent onEventEnd = new UnityEvent();

	public SLTutorialEvent()
	{
	}

	public SLTutorialEvent(string hintKey)
	{
		this.hintKey = hintKey;
	}
}
