using UnityEngine;

/// <summary>
/// Holds the battle skills' ids. A skill's id is its SkillType value; the order is the order of
/// SDActionPanelController.allSkillsPrefab and of the skill sprite tables, so it must not change,
/// and every value stays below 50 (the skill detail panel's sprite limit).
/// </summary>
public class RTBattleSkillManager : MonoBehaviour
{
	public enum SkillType
	{
		Taunt,
		Block,
		Slash,
		Fireball,
		Storm,
		EnergyBlast,
		Heal,
		Purify,
		GroupHeal,
		AOEArrow,
		Shoot,
		FireArrow,
		Bless,
		Shield,
		Punish,
		Sneak,
		Hide,
		Poison,
		Drunk,
		Duel,
		Bullshit,
		Protect,
		Cure,
		Sleep,
		HeavenSword,
		Immortality,
		Revive
	}
}
