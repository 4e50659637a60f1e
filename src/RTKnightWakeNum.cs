using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The awakening badge on a knight: the number of wakes, shown only once the knight has been woken
/// at least once.
/// </summary>
public class RTKnightWakeNum : MonoBehaviour
{
	public Transform wakeBg;
	public Text wakeNumText;
	public int wakeNum;

	public void initWakeNum(int wakeNum)
	{
		this.wakeNum = wakeNum;
		wakeBg.gameObject.SetActive(wakeNum > 0);
		wakeNumText.text = string.Empty + wakeNum;
	}
}
