using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A battle unit's hit points. getDamaged takes a hit: the unit may dodge it (DODGE percent), then
/// DEF is taken off and DmgReduction percent of the rest, leaving at least 1; a hit of 0 (a miss) does
/// nothing. getExtraDamaged (reflection, poison, a potion's blast) is taken whole. At 0 HP the unit
/// dies. The texts show the HP and the last change ("-12", "-30!" for a critical hit, "+8", "MISS").
/// </summary>
public class SDHPController : MonoBehaviour
{
	public Number CurrentHp = Number.Zero;

	public Number MaxHp = Number.Zero;

	/// <summary>
	/// Set by the attacker just before getDamaged; the hit is then shown as critical and the flag
	/// cleared.
	/// </summary>
	public bool isCriDmg;

	public Text hpText;

	public Text dmgText;

	private SDBattleUnit unit;

	private float hurtAnimTime = 0.3f;

	public void initHpController(SDBattleUnit battleUnit, Number maxHp)
	{
		unit = battleUnit;
		MaxHp = maxHp < 1 ? new Number(1) : maxHp;
		CurrentHp = MaxHp;
		if (hpText == null)
		{
			hpText = makeText("HpText");
		}
		if (dmgText == null)
		{
			dmgText = makeText("DmgText");
		}
		dmgText.text = string.Empty;
		refreshHpText();
	}

	public void getDamaged(Number dmg, bool showDmg)
	{
		if (unit.isDead)
		{
			return;
		}
		Number realDmg = Number.Zero;
		if (dmg > Number.Zero)
		{
			if (Random.Range(0, 100) < unit.getUnitDODGE())
			{
				Debug.Log(unit.name + " dodges");
			}
			else
			{
				realDmg = dmg - unit.getUnitDEF();
				if (realDmg < 1)
				{
					realDmg = new Number(1);
				}
				// At most 90% of a hit can be taken off, so a hit always hurts a little.
				int reduction = Mathf.Clamp(unit.getUnitDmgReduction(), 0, 90);
				if (reduction > 0)
				{
					realDmg = realDmg * (float)(100 - reduction) / 100f;
					if (realDmg < 1)
					{
						realDmg = new Number(1);
					}
				}
			}
		}
		takeDamage(realDmg, showDmg);
	}

	public void getExtraDamaged(Number dmg, bool showDmg)
	{
		if (unit.isDead)
		{
			return;
		}
		takeDamage(dmg > Number.Zero ? dmg : Number.Zero, showDmg);
	}

	public void addHp(Number hp)
	{
		if (unit.isDead || hp <= Number.Zero)
		{
			return;
		}
		CurrentHp = CurrentHp + hp;
		if (CurrentHp > MaxHp)
		{
			CurrentHp = MaxHp;
		}
		dmgText.text = "+" + hp;
		refreshHpText();
	}

	/// <summary>
	/// Brings a dead unit back with hp (1 to MaxHp).
	/// </summary>
	public void reviveHp(Number hp)
	{
		CurrentHp = hp;
		if (CurrentHp < 1)
		{
			CurrentHp = new Number(1);
		}
		if (CurrentHp > MaxHp)
		{
			CurrentHp = MaxHp;
		}
		dmgText.text = "+" + CurrentHp;
		refreshHpText();
	}

	public void refreshHpText()
	{
		hpText.text = "HP " + CurrentHp + "/" + MaxHp;
	}

	private void takeDamage(Number dmg, bool showDmg)
	{
		CurrentHp = CurrentHp - dmg;
		if (CurrentHp < Number.Zero)
		{
			CurrentHp = Number.Zero;
		}
		if (showDmg)
		{
			dmgText.text = dmg > Number.Zero ? "-" + dmg + (isCriDmg ? "!" : string.Empty) : "MISS";
		}
		isCriDmg = false;
		refreshHpText();

		if (CurrentHp <= Number.Zero)
		{
			unit.die();
		}
		else if (dmg > Number.Zero)
		{
			StartCoroutine(IEHurt());
		}
	}

	private IEnumerator IEHurt()
	{
		SDCharacterModel model = unit.unit_character_model._currentCharacterModel;
		model.changeModelAnim(SDConstants.AnimName_HURT, false);
		yield return new WaitForSeconds(hurtAnimTime);
		// A skill may have changed the animation meanwhile; only the hurt one goes back to idle.
		if (!unit.isDead && model.currentAnimName == SDConstants.AnimName_HURT)
		{
			model.changeModelAnim(SDConstants.AnimName_IDLE, true);
		}
	}

	private Text makeText(string textName)
	{
		GameObject obj = new GameObject(textName);
		obj.transform.SetParent(transform, false);
		return obj.AddComponent<Text>();
	}
}
