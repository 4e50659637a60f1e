/*
 * Restores HP and/or MP to a target through a timed cast. StartSkill spends the performer's MP and
 * restores only MP, while PotionStartSkill passes caller-given HP and MP amounts without spending
 * MP. Both run IEStartSkill, which animates, picks an effect, waits and then applies the amounts.
 * During auto battle, isSkillMeetConditionToAutoRelease also chooses the target.
 */
using UnityEngine;
using System.Collections;

public class RTAddHpMp : SDBasicSkillController
{

    public override void StartSkill(SDBattleUnit performer, SDBattleUnit target)
    {
        base.StartSkill(performer, target);
        if (isProcessing)
        {
            return;
        }

        isProcessing = true;
        isUsed = true;
        performer._mpController.consumeMp(ConsumeMpPerTime);

        // The amount is half of STR, so STR 10 gives 5 MP.
        Number MpValue = performer.getUnitSTR()/2f;

        StartCoroutine(IEStartSkill(performer, target, Number.Zero, MpValue));
    }

    public void PotionStartSkill(SDBattleUnit performer, SDBattleUnit target, Number healHpVal, Number healMpVal)
    {
        base.StartSkill(performer, target);
        if (isProcessing)
        {
            return;
        }

        isProcessing = true;
        isUsed = true;
        StartCoroutine(IEStartSkill(performer,target, healHpVal, healMpVal));
    }

    public IEnumerator IEStartSkill(SDBattleUnit performer,SDBattleUnit target, Number healHpVal, Number healMpVal)
    {
        performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_CAST, false);
        yield return new WaitForSeconds(castLastTime);
        // The add-MP effect plays only when HP is exactly zero and MP is not. Any other pair,
        // including both zero, plays the heal effect.
        if (healHpVal == Number.Zero && healMpVal != Number.Zero)
        {
            PersistentSingleton<SLEffectManager>.Instance.playCommonEffectLocalAddMp(target.EffectPlayPos.position);
        }
        else
        {
            PersistentSingleton<SLEffectManager>.Instance.playCommonEffectLocalHeal(target.EffectPlayPos.position);
        }
        yield return new WaitForSeconds(effectLastTime);
        performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);

		Debug.Log(performer.name + " cause hpAdd " + healHpVal + "and mpAdd" + healMpVal + " to " + target.name);
        // Only positive amounts are applied, so zero or negative values change nothing.
        if (healHpVal > Number.Zero)
        {
            target._hpController.addHp(healHpVal);
        }

        if (healMpVal > Number.Zero)
        {
            target._mpController.addMp(healMpVal);
        }

        StartCoroutine(IEWaitForShortEnd(performer));
    }

    public override void EndSkill()
    {
        base.EndSkill();
    }

    public Number healValCaused(SDBattleUnit performer, SDBattleUnit target)
    {
        // The value scales with the target's MaxHp. MaxHp 200 at performer level 4 gives 200 * 50
        // / 100 = 100.
        Number healValue = target._hpController.MaxHp * (float)(30 + 5 * performer.getUnitLEVEL()) / 100f;
        return healValue;
    }

	public override bool isSkillMeetConditionToAutoRelease()
	{
		// The first remaining hero in list order with less than 4 MP becomes the auto-battle
		// target.
		foreach (SDBattleUnit unit in _apController._battleManager.remainingHeroUnits)
		{
			if(unit._mpController.CurrentMp<new Number("4"))	{
                _autoBattleTarget = unit;
                return true;
			}
		}

		return false;
	}
}
