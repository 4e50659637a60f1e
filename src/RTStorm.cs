using UnityEngine;
using System.Collections;

/// <summary>
/// Potion effect (damageAll:value): a storm that takes value HP from every remaining opponent of
/// the performer, whatever their DEF.
/// </summary>
public class RTStorm : SDBasicSkillController
{
	/// <summary>
	/// The potion path: no MP cost, the amounts come from the potion.
	/// </summary>
	public void PotionStartSkill(SDBattleUnit performer, Number dmg)
	{
		base.StartSkill(performer, performer);
		if (isProcessing)
		{
			return;
		}

		isProcessing = true;
		isUsed = true;
		StartCoroutine(IEStartSkill(performer, dmg));
	}

	public IEnumerator IEStartSkill(SDBattleUnit performer, Number dmg)
	{
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_CAST, false);
		yield return new WaitForSeconds(castLastTime);
		yield return new WaitForSeconds(hitTime);
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);

		foreach (SDBattleUnit unit in performer._apController._battleManager.getRemainingOpponents(performer))
		{
			Debug.Log(performer.name + " storms " + unit.name + " for " + dmg);
			unit._hpController.getExtraDamaged(dmg, true);
		}

		StartCoroutine(IEWaitForShortEnd(performer));
	}
}
