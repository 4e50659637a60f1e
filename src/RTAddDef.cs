/*
 * Raises a target's defense through a timed cast. StartSkill spends the performer's MP and derives
 * the value from the performer's stats, while PotionStartSkill takes the value and duration from
 * the caller and spends no MP. Both run IEStartSkill, which plays the cast animation, waits
 * castLastTime, plays a block effect on the target and waits effectLastTime, then writes the
 * shield, defense state, DEF and duration onto the target before IEWaitForShortEnd.
 */
using UnityEngine;
using System.Collections;

public class RTAddDef : SDBasicSkillController
{

    public override void StartSkill(SDBattleUnit performer,SDBattleUnit target)
    {        
        base.StartSkill(performer,target);
        // isProcessing is checked after base.StartSkill and set just below, so a second start
        // during a running cast returns early.
        if (isProcessing)
        {
            return;
        }

        isProcessing = true;
        isUsed = true;

        performer._mpController.consumeMp(ConsumeMpPerTime);

        // The float cast keeps the division from truncating. With originalDEF 50 and level 2 this
        // gives 50 / 100 * 120 = 60.
        int defValue = Mathf.RoundToInt((float)performer.originalDEF / 100 * (100 + 10 * performer.getUnitLEVEL()));
		int defLastTime = 3;


        StartCoroutine(IEStartSkill(performer, target, defValue, defLastTime));
    }

    public void PotionStartSkill(SDBattleUnit performer, SDBattleUnit target, int def,int defLastTime)
    {
        base.StartSkill(performer, target);
        if (isProcessing)
        {
            return;
        }

        isProcessing = true;
        isUsed = true;
		StartCoroutine(IEStartSkill(performer,target, def, defLastTime));
    }

	public IEnumerator IEStartSkill(SDBattleUnit performer,SDBattleUnit target,int def,int defLastTime)
    {
        performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_CAST,false);
        yield return new WaitForSeconds(castLastTime);

        PersistentSingleton<SLEffectManager>.Instance.playCommonEffectLocalBlock(target.EffectPlayPos.position);
        
        yield return new WaitForSeconds(effectLastTime);
        performer.unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE,true);

        target.showShield();
        
        Debug.Log(performer.name + " add def to " + target.name);
        target._currentDefenseState = SDConstants.DefenseType.Defense;

        target.setUnitDEF(def);
		target.defenseStateLastTimes = defLastTime;

        StartCoroutine(IEWaitForShortEnd(performer));
    }

    public override void EndSkill()
    {
        base.EndSkill();
    }


    public override bool isSkillMeetConditionToAutoRelease()
    {
        // Returning false keeps auto battle from choosing this skill.
        return false;
    }
}
