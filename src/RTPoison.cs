using UnityEngine;
using System.Collections;

/// <summary>
/// Potion effect (poison:damage,turns): strikes the target with hitDmg (a hit, so DEF and dodge
/// count), then poisons it: it takes poisonDmg at the start of each of its next turns, for turns
/// turns.
/// </summary>
public class RTPoison : SDBasicSkillController
{
	/// <summary>
	/// The potion path: no MP cost, the amounts come from the potion.
	/// </summary>
	public void PotionStartSkill(SDBattleUnit performer, SDBattleUnit target, Number hitDmg, Number poisonDmg, int turns)
	{
		base.StartSkill(performer, target);
		if (isProcessing)
		{
			return;
		}

		isProcessing = true;
		isUsed = true;
		StartCoroutine(IEStartSkill(performer, target, hitDmg, poisonDmg, turns));
	}

	public IEnumerator IEStartSkill(SDBattleUnit performer, SDBattleUnit target, Number hitDmg, Number poisonDmg, int turns)
	{
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_CAST, false);
		yield return new WaitForSeconds(castLastTime);
		yield return new WaitForSeconds(hitTime);
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);

		Debug.Log(performer.name + " poisons " + target.name + " for " + poisonDmg + " a turn, " + turns + " turns");
		target._hpController.getDamaged(hitDmg, true);
		if (!target.isDead)
		{
			target.addPoisonState(poisonDmg, turns);
		}

		StartCoroutine(IEWaitForShortEnd(performer));
	}
}
