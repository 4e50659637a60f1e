using UnityEngine;
using System.Collections;

/// <summary>
/// Potion effect (addStr:value,turns): the target's STR is raised by str for its next turns turns.
/// A new raise replaces the one in force.
/// </summary>
public class RTAddStr : SDBasicSkillController
{
	/// <summary>
	/// The potion path: no MP cost, the amounts come from the potion.
	/// </summary>
	public void PotionStartSkill(SDBattleUnit performer, SDBattleUnit target, Number str, int turns)
	{
		base.StartSkill(performer, target);
		if (isProcessing)
		{
			return;
		}

		isProcessing = true;
		isUsed = true;
		StartCoroutine(IEStartSkill(performer, target, str, turns));
	}

	public IEnumerator IEStartSkill(SDBattleUnit performer, SDBattleUnit target, Number str, int turns)
	{
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_CAST, false);
		yield return new WaitForSeconds(castLastTime);
		yield return new WaitForSeconds(effectLastTime);
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);

		Debug.Log(performer.name + " adds " + str + " STR to " + target.name + " for " + turns + " turns");
		target.addStrState(str, turns);

		StartCoroutine(IEWaitForShortEnd(performer));
	}
}
