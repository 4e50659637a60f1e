using System;
using System.Collections.Generic;

/// <summary>
/// A tutorial tour: its events, run one after another by SLPopoutIntro.StartTut.
/// </summary>
[Serializable]
public class SLTutorial
{
	public string name;
	public List<SLTutorialEvent> events = new List<SLTutorialEvent>();

	public SLTutorial()
	{
	}

	/// <summary>
	/// A tour named name, with one event a hint key, e.g. "TUT_HIRE_PART1_1".
	/// </summary>
	public SLTutorial(string name, params string[] hintKeys)
	{
		this.name = name;
		for (int i = 0; i < hintKeys.Length; i++) {
			events.Add(new SLTutorialEvent(hintKeys[i]));
		}
	}

	public SLTutorialEvent lastEvent
	{
		get { return events[events.Count - 1]; }
	}
}
