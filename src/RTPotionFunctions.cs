/*
 * Dispatches potion effects to effect components on this GameObject. Each method fetches the
 * matching component by type name, adds one if none is attached, and forwards the acting unit,
 * most often a target unit, and the potion parameters to its PotionStartSkill. Some Number
 * parameters are converted to int first. Components stay attached after first use, so later calls
 * reuse the same instance. RTHeal serves both addHp and hpRegenPercentage, and RTAddHpMp serves
 * both addMp and addHpAndMp.
 */
using UnityEngine;

public class RTPotionFunctions: MonoBehaviour
{

    public void addHp(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1)
    {
        // GetComponent with a string returns a Component, and the as-cast yields null when none is
        // attached, which triggers the AddComponent below. Every method in this class repeats this
        // lookup-or-add step.
        RTHeal rp = gameObject.GetComponent("RTHeal") as RTHeal;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTHeal>();
        }
        //加血
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1);

    }

    public void addMp(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1)
    {
        RTAddHpMp rp;
        rp = gameObject.GetComponent("RTAddHpMp") as RTAddHpMp;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTAddHpMp>();
        }
        // Number.Zero fills the first amount slot and param1 the second, whereas addHpAndMp fills
        // both slots from its own parameters on the same component.
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,Number.Zero,param1);
    }

    public void hpRegenPerTurn(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTHpRegen rp = gameObject.GetComponent("RTHpRegen") as RTHpRegen;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTHpRegen>();
        }
        // Only param2 is converted to int here; param1 stays a Number, unlike mpRegenPerTurn,
        // which converts both.
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1, param2.ConvertNumberToInt(param2));

    }

    public void mpRegenPerTurn(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTMpRegen rp;
        rp = gameObject.GetComponent("RTMpRegen") as RTMpRegen;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTMpRegen>();
        }

        // ConvertNumberToInt is called on each parameter with that same parameter as its argument,
        // so both reach the component as ints.
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1.ConvertNumberToInt(param1), param2.ConvertNumberToInt(param2));

    }

    public void addHpAndMp(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTAddHpMp rp;
        rp = gameObject.GetComponent("RTAddHpMp") as RTAddHpMp;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTAddHpMp>();
        }
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1,param2);
    }

    public void revive(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTRevive rp;
        rp = gameObject.GetComponent("RTRevive") as RTRevive;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTRevive>();
        }

        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1, param2);
    }

    public void poison(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTPoison rp;
        rp = gameObject.GetComponent("RTPoison") as RTPoison;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTPoison>();
        }

        // A new Number of 1 fills the third argument on every call, followed by param1 unchanged
        // and param2 converted to int.
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,new Number("1"),param1, param2.ConvertNumberToInt(param2));
    }

    public void damage(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1)
    {
        RTBoom rp;
        rp = gameObject.GetComponent("RTBoom") as RTBoom;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTBoom>();
        }
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1);
    }

    /// <summary>
    /// No target unit is passed here, nor in poisonAll, killSelfPoisonAll or
    /// DamageSelfAndRandomEnemy; the component receives only the acting unit and the parameters.
    /// </summary>
    public void damageAll(SDBattleUnit currentActionUnit, Number param1)
    {
        RTStorm rp;
        rp = gameObject.GetComponent("RTStorm") as RTStorm;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTStorm>();
        }
        rp.PotionStartSkill(currentActionUnit,param1);
    }

    public void poisonAll(SDBattleUnit currentActionUnit, Number param1,Number param2)
    {
        RTPoisonAll rp;
        rp = gameObject.GetComponent("RTPoisonAll") as RTPoisonAll;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTPoisonAll>();
        }
        rp.PotionStartSkill(currentActionUnit, param1,param2.ConvertNumberToInt(param2));
    }

    public void addStr(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTAddStr rp;
        rp = gameObject.GetComponent("RTAddStr") as RTAddStr;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTAddStr>();
        }
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1,param2.ConvertNumberToInt(param2));
    }

    public void addDef(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTAddDef rp;
        rp = gameObject.GetComponent("RTAddDef") as RTAddDef;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTAddDef>();
        }
        // The value forwarded is the target's current DEF plus param1 as int, not the bonus alone;
        // DEF 50 with param1 20 sends 70. DEF is read once, at this call, so the component gets
        // that snapshot.
        rp.PotionStartSkill(currentActionUnit, potionTargetUnit,potionTargetUnit.getUnitDEF()+ param1.ConvertNumberToInt(param1), param2.ConvertNumberToInt(param2));
    }

    public void blind(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTBlind rp;
        rp = gameObject.GetComponent("RTBlind") as RTBlind;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTBlind>();
        }
        // Both parameters are converted to int before they are forwarded.
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1.ConvertNumberToInt(param1),param2.ConvertNumberToInt(param2));
    }

    public void killSelfPoisonAll(SDBattleUnit currentActionUnit, Number param1, Number param2)
    {
        RTKillSelfPoisonAll rp;
        rp = gameObject.GetComponent("RTKillSelfPoisonAll") as RTKillSelfPoisonAll;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTKillSelfPoisonAll>();
        }
        rp.PotionStartSkill(currentActionUnit,param1,param2.ConvertNumberToInt(param2));
    }

    public void DamageSelfAndRandomEnemy(SDBattleUnit currentActionUnit, Number param1, Number param2)
    {
        RTDamageSelfAndRandomEnemy rp;
        rp = gameObject.GetComponent("RTDamageSelfAndRandomEnemy") as RTDamageSelfAndRandomEnemy;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTDamageSelfAndRandomEnemy>();
        }
        // Both parameters are forwarded as Number, with no int conversion.
        rp.PotionStartSkill(currentActionUnit,param1,param2);
    }

    public void hpRegenPercentage(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTHeal rp;
        rp = gameObject.GetComponent("RTHeal") as RTHeal;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTHeal>();
        }
        // param1 is treated as a percentage of the target's MaxHp. Its int value is cast to float,
        // multiplied into MaxHp first and then divided by 100, all in Number arithmetic. For MaxHp
        // 2000 and param1 25, this gives 2000 * 25 = 50000, then 500.
        Number healAmount = potionTargetUnit._hpController.MaxHp * (float)param1.ConvertNumberToInt(param1) / 100.0f;
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,healAmount);
    }
}
