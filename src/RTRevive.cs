using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Potion effect (revive:percent,count): brings the chosen fallen hero back with percent of its
/// max HP (at least 1); a count above 1 also raises that many fallen heroes in all, in team order.
/// </summary>
public class RTRevive : SDBasicSkillController
{
	/// <summary>
	/// The potion path: no MP cost, the amounts come from the potion.
	/// </summary>
	public void PotionStartSkill(SDBattleUnit performer, SDBattleUnit target, Number hpPercent, Number reviveNum)
	{
		base.StartSkill(performer, target);
		if (isProcessing)
		{
			return;
		}

		isProcessing = true;
		isUsed = true;
		StartCoroutine(IEStartSkill(performer, target, hpPercent, reviveNum));
	}

	public IEnumerator IEStartSkill(SDBattleUnit performer, SDBattleUnit target, Number hpPercent, Number reviveNum)
	{
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_CAST, false);
		yield return new WaitForSeconds(castLastTime);
		List<SDBattleUnit> units = new List<SDBattleUnit>();
		if (target.isDead)
		{
			units.Add(target);
		}
		int count = reviveNum.ConvertNumberToInt(reviveNum);
		foreach (SDBattleUnit unit in performer._apController._battleManager.allHeroUnits)
		{
			if (units.Count >= count)
			{
				break;
			}
			if (unit.isDead && !units.Contains(unit))
			{
				units.Add(unit);
			}
		}
		foreach (SDBattleUnit unit in units)
		{
			PersistentSingleton<SLEffectManager>.Instance.playCommonEffectRevive(unit.EffectPlayPos.position);
		}
		yield return new WaitForSeconds(effectLastTime);
		performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);

		foreach (SDBattleUnit unit in units)
		{
			unit.revive(unit._hpController.MaxHp * (float)hpPercent.ConvertNumberToInt(hpPercent) / 100f);
		}

		StartCoroutine(IEWaitForShortEnd(performer));
	}
}
