using UnityEngine;
using System.Collections;

/// <summary>
/// Potion effect (poisonAll:damage,turns): poisons every remaining opponent of the performer; each
/// takes dmg at the start of each of its next turns, for turns turns.
/// </summary>
public class RTPoisonAll : SDBasicSkillController
{
	/// <summary>
	/// The potion path: no MP cost, the amounts come from the potion.
	/// </summary>
	public void PotionStartSkill(SDBattleUnit performer, Number dmg, int turns)
	{
		base.StartSkill(performer, performer);
		if (isProcessing)
		{
			return;
		}

		isProcessing = true;
		isUsed = true;
		StartCoroutine(IEStartSkill(performer, dmg, turns));
	}

	/// <summary>
	/// What the performer pays once every opponent is poisoned: nothing here.
	/// </summary>
	protected virtual void afterPoisonAll(SDBattleUnit performer)
	{
	}

	public IEnumerator IEStartSkill(SDBattleUnit performer, Number dmg, int turns)
	{
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_CAST, false);
		yield return new WaitForSeconds(castLastTime);
		yield return new WaitForSeconds(hitTime);
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);

		foreach (SDBattleUnit unit in performer._apController._battleManager.getRemainingOpponents(performer))
		{
			Debug.Log(performer.name + " poisons " + unit.name + " for " + dmg + " a turn, " + turns + " turns");
			unit.addPoisonState(dmg, turns);
		}
		afterPoisonAll(performer);

		StartCoroutine(IEWaitForShortEnd(performer));
	}
}
