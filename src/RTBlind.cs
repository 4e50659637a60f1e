using UnityEngine;
using System.Collections;

/// <summary>
/// Potion effect (blind:degree,turns): blinds the target for its next turns turns; each of its
/// attacks then misses with degree percent chance (9999, the potion's "turns only" value, always
/// misses).
/// </summary>
public class RTBlind : SDBasicSkillController
{
	/// <summary>
	/// The potion path: no MP cost, the amounts come from the potion.
	/// </summary>
	public void PotionStartSkill(SDBattleUnit performer, SDBattleUnit target, int degree, int turns)
	{
		base.StartSkill(performer, target);
		if (isProcessing)
		{
			return;
		}

		isProcessing = true;
		isUsed = true;
		StartCoroutine(IEStartSkill(performer, target, degree, turns));
	}

	public IEnumerator IEStartSkill(SDBattleUnit performer, SDBattleUnit target, int degree, int turns)
	{
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_CAST, false);
		yield return new WaitForSeconds(castLastTime);
		yield return new WaitForSeconds(hitTime);
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);

		Debug.Log(performer.name + " blinds " + target.name + " for " + turns + " turns");
		target.addBlindState(degree, turns);

		StartCoroutine(IEWaitForShortEnd(performer));
	}
}
