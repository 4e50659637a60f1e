using UnityEngine;
using System.Collections;

/// <summary>
/// Potion effect (damage:value): a blast on the target that takes value HP whatever its DEF.
/// </summary>
public class RTBoom : SDBasicSkillController
{
	/// <summary>
	/// The potion path: no MP cost, the amounts come from the potion.
	/// </summary>
	public void PotionStartSkill(SDBattleUnit performer, SDBattleUnit target, Number dmg)
	{
		base.StartSkill(performer, target);
		if (isProcessing)
		{
			return;
		}

		isProcessing = true;
		isUsed = true;
		StartCoroutine(IEStartSkill(performer, target, dmg));
	}

	public IEnumerator IEStartSkill(SDBattleUnit performer, SDBattleUnit target, Number dmg)
	{
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_CAST, false);
		yield return new WaitForSeconds(castLastTime);
		yield return new WaitForSeconds(hitTime);
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);

		Debug.Log(performer.name + " blasts " + target.name + " for " + dmg);
		target._hpController.getExtraDamaged(dmg, true);

		StartCoroutine(IEWaitForShortEnd(performer));
	}
}
