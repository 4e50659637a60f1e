using UnityEngine;
using System.Collections;

/// <summary>
/// Potion effect: heals the target by an amount of HP (addHp, and hpRegenPercentage, which works
/// it out from the target's max HP). A heal never goes above max HP and does nothing to the dead.
/// </summary>
public class RTHeal : SDBasicSkillController
{
	/// <summary>
	/// The potion path: no MP cost, the amounts come from the potion.
	/// </summary>
	public void PotionStartSkill(SDBattleUnit performer, SDBattleUnit target, Number healHpVal)
	{
		base.StartSkill(performer, target);
		if (isProcessing)
		{
			return;
		}

		isProcessing = true;
		isUsed = true;
		StartCoroutine(IEStartSkill(performer, target, healHpVal));
	}

	public IEnumerator IEStartSkill(SDBattleUnit performer, SDBattleUnit target, Number healHpVal)
	{
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_CAST, false);
		yield return new WaitForSeconds(castLastTime);
		PersistentSingleton<SLEffectManager>.Instance.playCommonEffectLocalHeal(target.EffectPlayPos.position);
		yield return new WaitForSeconds(effectLastTime);
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);

		Debug.Log(performer.name + " heals " + healHpVal + " HP of " + target.name);
		target._hpController.addHp(healHpVal);

		StartCoroutine(IEWaitForShortEnd(performer));
	}
}
