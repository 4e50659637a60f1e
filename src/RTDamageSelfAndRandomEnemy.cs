using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Potion effect (DamageSelfAndRandomEnemy:enemyDamage,selfDamage): a random remaining opponent
/// takes enemyDmg and the performer takes selfDmg, both whatever their DEF.
/// </summary>
public class RTDamageSelfAndRandomEnemy : SDBasicSkillController
{
	/// <summary>
	/// The potion path: no MP cost, the amounts come from the potion.
	/// </summary>
	public void PotionStartSkill(SDBattleUnit performer, Number enemyDmg, Number selfDmg)
	{
		base.StartSkill(performer, performer);
		if (isProcessing)
		{
			return;
		}

		isProcessing = true;
		isUsed = true;
		StartCoroutine(IEStartSkill(performer, enemyDmg, selfDmg));
	}

	public IEnumerator IEStartSkill(SDBattleUnit performer, Number enemyDmg, Number selfDmg)
	{
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_CAST, false);
		yield return new WaitForSeconds(castLastTime);
		yield return new WaitForSeconds(hitTime);
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);

		List<SDBattleUnit> opponents = performer._apController._battleManager.getRemainingOpponents(performer);
		if (opponents.Count > 0)
		{
			SDBattleUnit unit = opponents[Random.Range(0, opponents.Count)];
			Debug.Log(performer.name + " blasts " + unit.name + " for " + enemyDmg);
			unit._hpController.getExtraDamaged(enemyDmg, true);
		}
		Debug.Log(performer.name + " takes " + selfDmg);
		performer._hpController.getExtraDamaged(selfDmg, true);

		StartCoroutine(IEWaitForShortEnd(performer));
	}
}
