/*
 * Performs a basic melee attack. StartSkill calls the base to hide the action panel, blocks a
 * second start while isProcessing is set, marks the skill used, and runs the attack coroutine. The
 * coroutine moves the performer to the target unless it is a final-boss model, plays the attack
 * animation, and waits until the hit point. It then rolls damage, lets blindness cancel it,
 * applies the hit and any reflection, returns to idle, and moves back. It ends with IEWaitForEnd,
 * which clears isProcessing and restarts the action bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SDAttack : SDBasicSkillController
{
    #region Override Methods

    public override void StartSkill (SDBattleUnit performer, SDBattleUnit target)
    {
        // The base call returns early on its own when a skill is already processing, so it does
        // nothing here in that case.
        base.StartSkill (performer, target);

        if (isProcessing) {
			return;
		} else {
			isProcessing = true;
            isUsed = true;
		}

        StartCoroutine (IEStartSkill (performer, target));
    }

    public IEnumerator IEStartSkill (SDBattleUnit performer, SDBattleUnit target)
    {
        if (!performer.unit_character_model._currentCharacterModel.isFinalBossModel) {
            performer.playMoveTowardAnimation (target.transform.position);
            yield return new WaitForSeconds (moveTowardAndBackTime);
        }
        
        if (performer._battleUnitType == SDConstants.CharacterType.Enemy) {
            performer.unit_character_model._currentCharacterModel.changeModelAnim (SDConstants.AnimName_ATTACK_ENEMY, false);
        } else {
            performer.unit_character_model._currentCharacterModel.changeModelAnim (SDConstants.AnimName_ATTACK, false);
        }
        PersistentSingleton<SDGameManager>.Instance.audioManager.PlayButtonSound(18);
        // The wait stops hitTime short of the animation's end, so damage lands at the hit point
        // and the hitTime wait below finishes the animation.
        yield return new WaitForSeconds (SDConstants.AnimTime_ATTACK - this.hitTime);

        Number damage = damageCaused(performer, target);
        // With blindDegree 30 there is a 30% chance the hit deals zero. This check comes after
        // damageCaused, so isCausedCriDmg can still be true on a blinded miss.
        if (performer._currentBlindState == SDConstants.BlindType.Blind && ifMeetProbability(performer.blindDegree/100f)) {
            damage = Number.Zero;
        }
        Debug.Log (performer.name + " cause " + damage + " damage to " + target.name);
        // The crit flag is set before getDamaged so the HP controller has it when it handles this
        // hit.
        target._hpController.isCriDmg = isCausedCriDmg;
        Number hpBeforeHit = target._hpController.CurrentHp;
        target._hpController.getDamaged (damage, true);

        if (target.getUnitDmgReflection() != 0) {
            // Reflection is capped by the target's HP before the hit. Example: damage 200, target HP 150,
            // reflection 20 gives 150 * 20 / 100 = 30 back to the performer.
            Number reflectionDamage = (damage < hpBeforeHit ? damage : hpBeforeHit) * (float)target.getUnitDmgReflection() / 100f;
            // A zero hit, such as a blinded miss or an invisible target, reflects nothing.
            if (reflectionDamage > Number.Zero) {
                performer._hpController.getExtraDamaged(reflectionDamage, true);
            }
        }

        yield return new WaitForSeconds (this.hitTime);

		yield return new WaitForSeconds (this.skillLastTime);

        performer.unit_character_model._currentCharacterModel.changeModelAnim (SDConstants.AnimName_IDLE, true);
        if (!performer.unit_character_model._currentCharacterModel.isFinalBossModel) {
            performer.playMoveBackAnimation ();
            yield return new WaitForSeconds (moveTowardAndBackTime);
        }

        // Started as its own coroutine, so this one ends here while the end wait runs separately.
        StartCoroutine (IEWaitForEnd (performer));
    }

    public override void EndSkill()
    {
        base.EndSkill();
    } 

    public Number damageCaused(SDBattleUnit performer, SDBattleUnit target)
    {
        // STR is the base damage. Random.Range(0,100) on ints yields 0 to 99, so CRI 25 crits 25%
        // of the time. A crit scales by (100 + CRIDmg) / 100; for example, STR 100 with CRIDmg 50
        // gives 150.
        Number damage = performer.getUnitSTR();

        isCausedCriDmg = false;
        if (Random.Range(0,100) < performer.getUnitCRI()) {
            isCausedCriDmg = true;
            damage = damage * (float)(100 + performer.getUnitCRIDmg()) / 100f; 
        }

        Number damageCaused = damage;
        // Non-positive damage is raised to 1. The invisibility check runs after this, so an
        // invisible target still takes 0.
        if (damageCaused <= Number.Zero) {
            damageCaused = new Number("1");
        }

        if (target.isInvisibleToEnemy) {
            damageCaused = Number.Zero;
        }
        
        return damageCaused;
    }

	/// <summary>
	/// A basic attack can always be chosen for auto release.
	/// </summary>
	public override bool isSkillMeetConditionToAutoRelease ()
	{
		return true;
	}

    #endregion

}
