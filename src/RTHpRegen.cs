using UnityEngine;
using System.Collections;

/// <summary>
/// Potion effect: the target regains hpPerTurn HP at the start of each of its next turns, for
/// turns turns (hpRegenPerTurn:value,turns). A new regeneration replaces the one in force.
/// </summary>
public class RTHpRegen : SDBasicSkillController
{
	/// <summary>
	/// The potion path: no MP cost, the amounts come from the potion.
	/// </summary>
	public void PotionStartSkill(SDBattleUnit performer, SDBattleUnit target, Number hpPerTurn, int turns)
	{
		base.StartSkill(performer, target);
		if (isProcessing)
		{
			return;
		}

		isProcessing = true;
		isUsed = true;
		StartCoroutine(IEStartSkill(performer, target, hpPerTurn, turns));
	}

	public IEnumerator IEStartSkill(SDBattleUnit performer, SDBattleUnit target, Number hpPerTurn, int turns)
	{
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_CAST, false);
		yield return new WaitForSeconds(castLastTime);
		PersistentSingleton<SLEffectManager>.Instance.playCommonEffectLocalHeal(target.EffectPlayPos.position);
		yield return new WaitForSeconds(effectLastTime);
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);

		Debug.Log(performer.name + " gives " + target.name + " " + hpPerTurn + " HP a turn for " + turns + " turns");
		target.addHpRegenState(hpPerTurn, turns);

		StartCoroutine(IEWaitForShortEnd(performer));
	}
}
