using UnityEngine;
using System.Collections;

/// <summary>
/// Potion effect: the target regains mpPerTurn MP at the start of each of its next turns, for
/// turns turns (mpRegenPerTurn:value,turns). A new regeneration replaces the one in force.
/// </summary>
public class RTMpRegen : SDBasicSkillController
{
	/// <summary>
	/// The potion path: no MP cost, the amounts come from the potion.
	/// </summary>
	public void PotionStartSkill(SDBattleUnit performer, SDBattleUnit target, int mpPerTurn, int turns)
	{
		base.StartSkill(performer, target);
		if (isProcessing)
		{
			return;
		}

		isProcessing = true;
		isUsed = true;
		StartCoroutine(IEStartSkill(performer, target, mpPerTurn, turns));
	}

	public IEnumerator IEStartSkill(SDBattleUnit performer, SDBattleUnit target, int mpPerTurn, int turns)
	{
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_CAST, false);
		yield return new WaitForSeconds(castLastTime);
		PersistentSingleton<SLEffectManager>.Instance.playCommonEffectLocalAddMp(target.EffectPlayPos.position);
		yield return new WaitForSeconds(effectLastTime);
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);

		Debug.Log(performer.name + " gives " + target.name + " " + mpPerTurn + " MP a turn for " + turns + " turns");
		target.addMpRegenState(mpPerTurn, turns);

		StartCoroutine(IEWaitForShortEnd(performer));
	}
}
