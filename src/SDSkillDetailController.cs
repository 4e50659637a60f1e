/*
 * Fills and shows a skill detail panel made of parallel slot arrays: an icon, a localized name, an
 * MP-cost line and a description. initSkillDetailPanel blanks every slot and then calls addSkill
 * once per index. addSkill writes the localized texts and appends a red value that
 * getExtraSkillDesVal computes from the hero's stats for that skill type. Heroes with ids from
 * 10000001 to 10000005 get "_2" names and icons on every slot except the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class SDSkillDetailController : MonoBehaviour
{
	public Image[] skillImgs;
	public Text[] skillNameTexts;
	public Text[] skillMpConsumeTexts;
	public Text[] skillTexts;
	public Sprite[] allSkillsSprites;

	// Use this for initialization
	void Start ()
	{
		
	}

	public void showSkillDetailPanel ()
	{
		PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(this.transform);
	}

	/// <summary>
	/// skills and names must have the same length and fit in the slot arrays. This call passes 0 as
	/// mpConsume, so each slot filled here shows 0 after the MP label.
	/// </summary>
	public void initSkillDetailPanel (int[] skills, string[] names, SDBasicProperty hero, int heroId)
	{
		foreach (var img in skillImgs) {
			img.sprite = Resources.Load<Sprite> ("Sprites/empty");	
		}
		foreach (var text in skillNameTexts) {
			text.text = string.Empty;
		}
		foreach (var text in skillMpConsumeTexts) {
			text.text = string.Empty;
		}
		foreach (var text in skillTexts) {
			text.text = string.Empty;
		}

		for (int i = 0; i < skills.Length; i++) {
			this.addSkill (i, skills [i], names [i], 0, hero, heroId);
		}
	}
	public void addSkill (int skillIndex, int skill, string n, int mpConsume, SDBasicProperty hero, int heroId)
	{
		// A negative id, which SDSkillPanelController uses for empty slots, leaves the slot
		// blanked.
		if (skill < 0) {
			return;
		}
		// Ids of 50 and above keep the empty sprite but still get a name and description.
		if (skill < 50) {
			skillImgs [skillIndex].sprite = allSkillsSprites [skill];
		}
		skillNameTexts [skillIndex].text = SDGameManager.T ("Skill_Name_" + skill);

		// The first slot keeps its standard name and icon. The alternate icon name is the first 10
		// characters of the current sprite name plus "_2".
		if (heroId >= 10000001 && heroId <= 10000005 && skillIndex != 0) {
			skillNameTexts [skillIndex].text = SDGameManager.T ("Skill_Name_" + skill + "_2");
			string spriteName = skillImgs [skillIndex].sprite.name.Substring (0, 10) + "_2";
			skillImgs [skillIndex].sprite = Resources.Load<Sprite> ("Sprites/RTSkillIcon_assets/" + spriteName);
		}

		skillMpConsumeTexts [skillIndex].text = SDGameManager.T ("MpConsumeText") + mpConsume;
		skillTexts [skillIndex].text = SDGameManager.T ("Skill_DES_" + skill);

		skillTexts [skillIndex].text += getExtraSkillDesVal (skill, hero);
	}
	/// <summary>
	/// Returns an empty string for Taunt and for any id not listed. Magic skills use MGDamage *
	/// (100 + MGRate) / 100 times a factor: MGDamage 100 with MGRate 20 gives Fireball 120 and
	/// Storm 90. Physical skills scale STR, so STR 200 gives Slash 300.
	/// </summary>
	public string getExtraSkillDesVal (int skill, SDBasicProperty hero)
	{
		string skillDesVal = string.Empty;
		if (skill == (int)(RTBattleSkillManager.SkillType.Taunt)) {

		} else if (skill == (int)(RTBattleSkillManager.SkillType.Slash)) {
			skillDesVal = getValDes (hero.STR * 1.5f);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.Fireball)) {
			skillDesVal = getValDes (hero.MGDamage * (float)(100 + hero.MGRate) / 100f);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.Storm)) {
			skillDesVal = getValDes(hero.MGDamage * (float)(100 + hero.MGRate)/100f * 0.75f);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.EnergyBlast)) {
			skillDesVal = getValDes (hero.MGDamage * (float)(100 + hero.MGRate) / 100f * 2.5f);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.Heal)) {
			skillDesVal = getValDes (hero.MGDamage * (float)(100 + hero.MGRate) / 100f);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.Purify)) {
			skillDesVal = getValDes(hero.MGDamage * (float)(100 + hero.MGRate)/100f * 0.8f);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.GroupHeal)) {
			skillDesVal = getValDes(hero.MGDamage * (float)(100 + hero.MGRate)/100f * 0.8f);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.AOEArrow)) {
			skillDesVal = getValDes(hero.STR * 0.5f);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.Shoot)) {
			skillDesVal = getValDes (hero.STR * 2f);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.FireArrow)) {
			skillDesVal = getValDes (hero.STR );
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.Punish)) {
			skillDesVal = getValDes (hero.STR * 0.5f);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.Sneak)) {
			skillDesVal = getValDes (hero.STR * 1.5f);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.Poison)) {
			skillDesVal = getValDes (hero.STR);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.Duel)) {
			skillDesVal = getValDes (hero.STR * 3f);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.Cure)) {
			skillDesVal = getValDes(hero.MGDamage * (float)(100 + hero.MGRate)/100f * 1.5f);
                    
		} else if (skill == (int)(RTBattleSkillManager.SkillType.HeavenSword)) {
			skillDesVal = getValDes (hero.STR * 2f);
                
		} else if (skill == 99) {
			skillDesVal = getValDes (hero.STR );
		}

		return skillDesVal;
	}

	public string getValDes (Number val)
	{
		// Unity rich text tints the value red; for example, 300 becomes
		// "(<color=#ff0000>300</color>)".
		return "(<color=#ff0000>" + val + "</color>)";
	}


	public void closeBtnTapped ()
	{
		PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(this.transform);
	}
}
