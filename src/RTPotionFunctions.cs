using UnityEngine;

/// <summary>
/// Routes each potion effect to its effect component on this game object. The component is looked
/// up by type name and added only when missing, so every later potion of the same kind reuses that
/// one instance.
/// </summary>
public class RTPotionFunctions: MonoBehaviour
{

    public void addHp(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1)
    {
        // The string must match the class name. If RTHeal is renamed and this string is not, the
        // lookup returns null and each call adds another RTHeal.
        RTHeal rp = gameObject.GetComponent("RTHeal") as RTHeal;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTHeal>() as RTHeal;
        }
        //加血
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1);

    }

    public void addMp(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1)
    {
        RTAddHpMp rp = new RTAddHpMp();
        rp = gameObject.GetComponent("RTAddHpMp") as RTAddHpMp;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTAddHpMp>() as RTAddHpMp;
        }
        // Number.Zero fills the first amount, so only param1 reaches the hp-and-mp effect. That
        // component is the same one addHpAndMp uses.
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,Number.Zero,param1);
    }

    public void hpRegenPerTurn(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTHpRegen rp = gameObject.GetComponent("RTHpRegen") as RTHpRegen;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTHpRegen>() as RTHpRegen;
        }
        // Only param2 is converted to int; param1 stays a Number.
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1, param2.ConvertNumberToInt(param2));

    }

    public void mpRegenPerTurn(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTMpRegen rp = new RTMpRegen();
        rp = gameObject.GetComponent("RTMpRegen") as RTMpRegen;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTMpRegen>() as RTMpRegen;
        }

        // Unlike hpRegenPerTurn, both values are converted to int here.
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1.ConvertNumberToInt(param1), param2.ConvertNumberToInt(param2));

    }

    public void addHpAndMp(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTAddHpMp rp = new RTAddHpMp();
        rp = gameObject.GetComponent("RTAddHpMp") as RTAddHpMp;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTAddHpMp>() as RTAddHpMp;
        }
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1,param2);
    }

    public void revive(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTRevive rp = new RTRevive();
        rp = gameObject.GetComponent("RTRevive") as RTRevive;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTRevive>() as RTRevive;
        }

        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1, param2);
    }

    public void poison(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTPoison rp = new RTPoison();
        rp = gameObject.GetComponent("RTPoison") as RTPoison;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTPoison>() as RTPoison;
        }

        // A fixed Number of 1 goes ahead of param1, and param2 is passed as an int.
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,new Number("1"),param1, param2.ConvertNumberToInt(param2));
    }

    public void damage(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1)
    {
        RTBoom rp = new RTBoom();
        rp = gameObject.GetComponent("RTBoom") as RTBoom;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTBoom>() as RTBoom;
        }
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1);
    }

    /// <summary>
    /// Only the acting unit is passed; no single target is given to RTStorm.
    /// </summary>
    public void damageAll(SDBattleUnit currentActionUnit, Number param1)
    {
        RTStorm rp = new RTStorm();
        rp = gameObject.GetComponent("RTStorm") as RTStorm;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTStorm>() as RTStorm;
        }
        rp.PotionStartSkill(currentActionUnit,param1);
    }

    public void poisonAll(SDBattleUnit currentActionUnit, Number param1,Number param2)
    {
        RTPoisonAll rp = new RTPoisonAll();
        rp = gameObject.GetComponent("RTPoisonAll") as RTPoisonAll;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTPoisonAll>() as RTPoisonAll;
        }
        rp.PotionStartSkill(currentActionUnit, param1,param2.ConvertNumberToInt(param2));
    }

    public void addStr(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTAddStr rp = new RTAddStr();
        rp = gameObject.GetComponent("RTAddStr") as RTAddStr;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTAddStr>() as RTAddStr;
        }
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1,param2.ConvertNumberToInt(param2));
    }

    public void addDef(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTAddDef rp = new RTAddDef();
        rp = gameObject.GetComponent("RTAddDef") as RTAddDef;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTAddDef>() as RTAddDef;
        }
        // Sends the target's current DEF plus param1, not param1 alone. For example, DEF 40 and
        // param1 5 send 45.
        rp.PotionStartSkill(currentActionUnit, potionTargetUnit,potionTargetUnit.getUnitDEF()+ param1.ConvertNumberToInt(param1), param2.ConvertNumberToInt(param2));
    }

    public void blind(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTBlind rp = new RTBlind();
        rp = gameObject.GetComponent("RTBlind") as RTBlind;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTBlind>() as RTBlind;
        }
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,param1.ConvertNumberToInt(param1),param2.ConvertNumberToInt(param2));
    }

    public void killSelfPoisonAll(SDBattleUnit currentActionUnit, Number param1, Number param2)
    {
        RTKillSelfPoisonAll rp = new RTKillSelfPoisonAll();
        rp = gameObject.GetComponent("RTKillSelfPoisonAll") as RTKillSelfPoisonAll;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTKillSelfPoisonAll>() as RTKillSelfPoisonAll;
        }
        rp.PotionStartSkill(currentActionUnit,param1,param2.ConvertNumberToInt(param2));
    }

    public void DamageSelfAndRandomEnemy(SDBattleUnit currentActionUnit, Number param1, Number param2)
    {
        RTDamageSelfAndRandomEnemy rp = new RTDamageSelfAndRandomEnemy();
        rp = gameObject.GetComponent("RTDamageSelfAndRandomEnemy") as RTDamageSelfAndRandomEnemy;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTDamageSelfAndRandomEnemy>() as RTDamageSelfAndRandomEnemy;
        }
        // Both params are passed on as Numbers without conversion.
        rp.PotionStartSkill(currentActionUnit,param1,param2);
    }

    public void hpRegenPercentage(SDBattleUnit currentActionUnit, SDBattleUnit potionTargetUnit, Number param1, Number param2)
    {
        RTHeal rp = new RTHeal();
        rp = gameObject.GetComponent("RTHeal") as RTHeal;
        if (rp == null)
        {
            rp = gameObject.AddComponent<RTHeal>() as RTHeal;
        }
        // param1 is read as a percentage of the target's MaxHp and converted to a whole number
        // first. For example, MaxHp 2000 and param1 15 give 2000 * 15 / 100 = 300. That amount
        // goes through the same RTHeal component as addHp.
        Number num1 = potionTargetUnit._hpController.MaxHp * (float)param1.ConvertNumberToInt(param1) / 100.0f;
        rp.PotionStartSkill(currentActionUnit,potionTargetUnit,num1);
    }
}
