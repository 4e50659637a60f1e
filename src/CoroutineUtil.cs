using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutine helpers.
/// </summary>
public static class CoroutineUtil
{
	/// <summary>
	/// Waits in real time, so the wait is not stretched or frozen by Time.timeScale.
	/// </summary>
	public static IEnumerator WaitForRealSeconds(float time)
	{
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + time)
		{
			yield return null;
		}
	}
}
