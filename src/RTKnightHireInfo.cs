using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The hire rules popup: for each career whether it can be hired and up to which hire level (the
/// guild's career unlock levels), and the roster count against the hire limit.
/// </summary>
public class RTKnightHireInfo : MonoBehaviour
{
	public Text careersText;
	public Text knightNumText;

	public void InitKnightHireInfoPanel()
	{
		string text = string.Empty;
		for (int i = (int)SDConstants.CareerType.Soldier; i <= (int)SDConstants.CareerType.Angel; i++)
		{
			int maxLv = PersistentSingleton<SDDataManager>.Instance.getMaxCareerLv(i);
			text += PersistentSingleton<SDDataManager>.Instance.getCareerStr(i) + " ";
			// A career unlock level of 0 means the career cannot be hired yet.
			if (maxLv == 0)
			{
				text += SDGameManager.T("Locked");
			}
			else
			{
				text += SDGameManager.T("LV.") + maxLv;
			}
			text += "\n";
		}
		careersText.text = text;

		knightNumText.text = string.Format(SDGameManager.T("A_HireKnights"), PersistentSingleton<SDDataManager>.Instance.getCurrentHireNum() + "/" + PersistentSingleton<SDDataManager>.Instance.getMaxKnightHireNum());
	}
}
