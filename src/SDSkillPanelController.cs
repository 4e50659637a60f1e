/*
 * Shows a hero's skill icons from a list of skill names. addSkill maps each name to its SkillType
 * id, sets the icon and records the id and name at that slot index. initSkillPanel resets every
 * slot first, so leftover entries become hidden icons, id -1 and empty names. The hero, ids, names
 * and hero id kept here are what showSkillsDetailPanel later hands to SDSkillDetailController.
 * That controller fills and opens the detail view. Heroes with ids from 10000001 to 10000005 get
 * the alternate "_2" icons here on every slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SDSkillPanelController : MonoBehaviour
{
	public Image[] skillImgs;

	public string[] skillNames;

	public int[] skillIds;

	public Sprite[] allSkillsSprites;

	public SDSkillDetailController skillDetailController;

	public SDBasicProperty _hero;

	public int currheroId;

	// Use this for initialization
	void Start ()
	{
		
	}

	public void initSkillPanel (List<string> skills, SDBasicProperty hero, int heroId)
	{
		_hero = hero;

		// Slots not filled below stay hidden. Their id of -1 makes SDSkillDetailController skip
		// them.
		foreach (var img in skillImgs) {
			img.sprite = Resources.Load<Sprite> ("Sprites/empty");
			img.gameObject.SetActive (false);
		}

		for (int i = 0; i < skillIds.Length; i++) {
			skillIds [i] = -1;
		}
		for (int i = 0; i < skillNames.Length; i++) {
			skillNames [i] = string.Empty;
		}

		// The list must not be longer than skillImgs, skillIds or skillNames.
		for (int i = 0; i < skills.Count; i ++) {
			this.addSkill (i, skills [i], hero, heroId);
	
		}
	}

	public void addSkill (int skillIndex, string skill, SDBasicProperty hero, int heroId)
	{
		// A name not matched below keeps id 0 and is shown with allSkillsSprites[0].
		int skillId = 0;
		if (skill == "Taunt") {
			skillId = (int)(RTBattleSkillManager.SkillType.Taunt);
		} else if (skill == "Block") {
			skillId = (int)(RTBattleSkillManager.SkillType.Block);
		} else if (skill == "Slash") {
			skillId = (int)(RTBattleSkillManager.SkillType.Slash);
		} else if (skill == "Fireball") {
			skillId = (int)(RTBattleSkillManager.SkillType.Fireball);
		} else if (skill == "Storm") {
			skillId = (int)(RTBattleSkillManager.SkillType.Storm);
		} else if (skill == "EnergyBlast") {
			skillId = (int)(RTBattleSkillManager.SkillType.EnergyBlast);
		} else if (skill == "Heal") {
			skillId = (int)(RTBattleSkillManager.SkillType.Heal);
		} else if (skill == "Purify") {
			skillId = (int)(RTBattleSkillManager.SkillType.Purify);
		} else if (skill == "GroupHeal") {
			skillId = (int)(RTBattleSkillManager.SkillType.GroupHeal);
		} else if (skill == "AOEArrow") {
			skillId = (int)(RTBattleSkillManager.SkillType.AOEArrow);
		} else if (skill == "Shoot") {
			skillId = (int)(RTBattleSkillManager.SkillType.Shoot);
		} else if (skill == "FireArrow") {
			skillId = (int)(RTBattleSkillManager.SkillType.FireArrow);
		} else if (skill == "Bless") {
			skillId = (int)(RTBattleSkillManager.SkillType.Bless);
		} else if (skill == "Shield") {
			skillId = (int)(RTBattleSkillManager.SkillType.Shield);
		} else if (skill == "Punish") {
			skillId = (int)(RTBattleSkillManager.SkillType.Punish);
		} else if (skill == "Sneak") {
			skillId = (int)(RTBattleSkillManager.SkillType.Sneak);
		} else if (skill == "Hide") {
			skillId = (int)(RTBattleSkillManager.SkillType.Hide);
		} else if (skill == "Poison") {
			skillId = (int)(RTBattleSkillManager.SkillType.Poison);
		} else if (skill == "Drunk") {
			skillId = (int)(RTBattleSkillManager.SkillType.Drunk);
		} else if (skill == "Duel") {
			skillId = (int)(RTBattleSkillManager.SkillType.Duel);
		} else if (skill == "Bullshit") {
			skillId = (int)(RTBattleSkillManager.SkillType.Bullshit);
		} else if (skill == "Protect") {
			skillId = (int)(RTBattleSkillManager.SkillType.Protect);
		} else if (skill == "Cure") {
			skillId = (int)(RTBattleSkillManager.SkillType.Cure);
		} else if (skill == "Sleep") {
			skillId = (int)(RTBattleSkillManager.SkillType.Sleep);
		} else if (skill == "HeavenSword") {
			skillId = (int)(RTBattleSkillManager.SkillType.HeavenSword);
		} else if (skill == "Immortality") {
			skillId = (int)(RTBattleSkillManager.SkillType.Immortality);
		} else if (skill == "Revive") {
			skillId = (int)(RTBattleSkillManager.SkillType.Revive);
		}

		this.skillIds [skillIndex] = skillId;
		this.skillNames [skillIndex] = skill;
		// allSkillsSprites is indexed by SkillType value, so it must reach the highest mapped id.
		skillImgs [skillIndex].sprite = allSkillsSprites [skillId];
		skillImgs [skillIndex].gameObject.SetActive (true);

		// Overwritten on each call; every call in one initSkillPanel passes the same heroId, and
		// that value is what showSkillsDetailPanel uses.
		currheroId = heroId;
		// Unlike the detail panel, this also swaps slot 0. The sprite name must be at least 10
		// characters long for the Substring.
		if (heroId >= 10000001 && heroId <= 10000005) {
			string spriteName = skillImgs [skillIndex].sprite.name.Substring (0, 10) + "_2";
			skillImgs [skillIndex].sprite = Resources.Load<Sprite> ("Sprites/RTSkillIcon_assets/" + spriteName);
		}
	}

	public void showSkillsDetailPanel ()
	{
		// The stored arrays themselves are passed, so the detail panel reads whatever the last
		// initSkillPanel left in them.
		this.showSkillsDetail (skillIds, skillNames, this._hero, this.currheroId);
	}
	public void showSkillsDetail (int[] ids, string[] names, SDBasicProperty hero, int heroId)
	{
		this.skillDetailController.initSkillDetailPanel (ids, names, hero, heroId);
		this.skillDetailController.showSkillDetailPanel ();
	}
}
