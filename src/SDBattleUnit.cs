using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A hero or an enemy in battle. It is made by SDBattleManager from a stat block (an SDHero or an
/// SDEnemy) and holds its HP, MP and model controllers, its own action panel (a basic attack, the
/// default skill, plus a hero's career skills), its place on the action bar and the timed states
/// that skills and potions put on it: defence, blind, poison, HP and MP regeneration and strength.
/// Each state lasts a number of the unit's own turns and counts down at the start of its turn.
/// </summary>
public class SDBattleUnit : MonoBehaviour
{
	public SDConstants.CharacterType _battleUnitType;

	public SDBasicProperty unitProperty;

	public SDActionPanelController _apController;

	public SDHPController _hpController;

	public SDMPController _mpController;

	public SDUnitCharacterModel unit_character_model;

	/// <summary>
	/// Where effects on this unit are played (above its head).
	/// </summary>
	public Transform EffectPlayPos;

	public Transform targetSign;

	public Transform shieldSign;

	public Text nameText;

	public Text stateText;

	/// <summary>
	/// The hero id or the enemy id (enemy.csv).
	/// </summary>
	public int unitId;

	public int heroHashcode;

	public bool isBoss;

	/// <summary>
	/// Coins the player gets for killing this enemy, and the percent chance it drops a material.
	/// </summary>
	public Number coin = Number.Zero;

	public int dropProb;

	public bool isDead;

	public bool isOptionTarget;

	public bool isInvisibleToEnemy;

	/// <summary>
	/// Filled by the unit's SPEED; the unit acts when it reaches SDBattleManager.ACTION_BAR_MAX.
	/// </summary>
	public float actionBar;

	public int originalDEF;

	public SDConstants.DefenseType _currentDefenseState;
	public int defenseStateLastTimes;

	public SDConstants.BlindType _currentBlindState;
	/// <summary>
	/// Percent chance that a blinded unit's attack misses; 9999 (a potion's "turns only" value)
	/// always misses.
	/// </summary>
	public int blindDegree;
	public int blindStateLastTimes;

	public SDConstants.HealthType _currentHealthState;
	public Number poisonDamagePerTurn = Number.Zero;
	public int poisonStateLastTimes;

	public SDConstants.HpAddType _currentHpAddState;
	public Number hpAddPerTurn = Number.Zero;
	public int hpAddStateLastTimes;

	public SDConstants.MpAddType _currentMpAddState;
	public int mpAddPerTurn;
	public int mpAddStateLastTimes;

	public SDConstants.RageType _currentRageState;
	public Number strAdd = Number.Zero;
	public int rageStateLastTimes;

	private int currentDEF;

	private Vector3 originalPosition;

	private SDBattleManager battleManager;

	private float moveTime = 0.2f;

	/// <summary>
	/// Distance kept from the target when walking up to it.
	/// </summary>
	private float attackDistance = 60f;

	/// <summary>
	/// Builds the unit's parts as its prefab holds them. The unit must already sit at its place
	/// under the battle manager, since its action panel finds the manager in its parents.
	/// </summary>
	public void initBattleUnit(SDBattleManager manager, SDConstants.CharacterType type, SDBasicProperty property, SDConstants.CharacterAnimType animType, bool isFinalBoss, List<string> skills)
	{
		battleManager = manager;
		_battleUnitType = type;
		unitProperty = property;
		originalDEF = property.DEF;
		currentDEF = property.DEF;
		originalPosition = transform.position;

		nameText = createChild("Name").gameObject.AddComponent<Text>();
		nameText.text = SDGameManager.T(property.Name) + " " + SDGameManager.T("LV.") + property.LEVEL;
		stateText = createChild("State").gameObject.AddComponent<Text>();
		EffectPlayPos = createChild("EffectPlayPos");
		EffectPlayPos.localPosition = new Vector3(0f, 80f, 0f);
		targetSign = createChild("TargetSign");
		targetSign.gameObject.SetActive(false);
		shieldSign = createChild("Shield");
		shieldSign.gameObject.SetActive(false);

		_hpController = createChild("HP").gameObject.AddComponent<SDHPController>();
		_hpController.initHpController(this, property.HP);
		_mpController = createChild("MP").gameObject.AddComponent<SDMPController>();
		_mpController.initMpController(property.MP);
		unit_character_model = createChild("Model").gameObject.AddComponent<SDUnitCharacterModel>();
		unit_character_model.initCharacterModel(animType, isFinalBoss);

		createActionPanel(skills);
		refreshStateText();
	}

	/// <summary>
	/// The panel holds the basic attack (skill id 99, the default skill, left of the skill places)
	/// and a copy of each career skill's button at skillPos; enemies have the attack only.
	/// </summary>
	private void createActionPanel(List<string> skills)
	{
		GameObject panel = new GameObject("ActionPanel");
		panel.transform.SetParent(transform, false);
		panel.AddComponent<CanvasGroup>();
		SDActionPanelController ap = panel.AddComponent<SDActionPanelController>();
		ap.activeSign = new GameObject("ActiveSign").transform;
		ap.activeSign.SetParent(panel.transform, false);
		ap.skillPos = new Transform[3];
		for (int i = 0; i < ap.skillPos.Length; i++)
		{
			ap.skillPos[i] = new GameObject("SkillPos" + i).transform;
			ap.skillPos[i].SetParent(panel.transform, false);
			ap.skillPos[i].localPosition = new Vector3(100f * (i + 1), 0f, 0f);
		}
		ap.allSkillsPrefab = battleManager.allSkillsPrefab;

		GameObject attackObj = new GameObject("Attack");
		attackObj.transform.SetParent(panel.transform, false);
		attackObj.AddComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/RTSkillIcon_assets/RTSkillIcon_Attack");
		attackObj.AddComponent<Button>();
		SDAttack attack = attackObj.AddComponent<SDAttack>();
		attack.skillIndex = 99;
		attack.TargetTag = _battleUnitType == SDConstants.CharacterType.Hero ? SDConstants.ENERMY_TAG : SDConstants.HERO_TAG;
		ap._defalutSkill = attack;
		ap._currentSkill = attack;

		ap.initActionPanel(skills, unitId);
		ap.hideEnemyActionPanel();
		_apController = ap;
	}

	private Transform createChild(string childName)
	{
		Transform child = new GameObject(childName).transform;
		child.SetParent(transform, false);
		return child;
	}

	#region Stats

	/// <summary>
	/// STR plus the strength a potion adds while it lasts.
	/// </summary>
	public Number getUnitSTR()
	{
		if (_currentRageState == SDConstants.RageType.Rage)
		{
			return unitProperty.STR + strAdd;
		}
		return unitProperty.STR;
	}

	public int getUnitDEF()
	{
		return currentDEF;
	}

	/// <summary>
	/// Sets the DEF in force (a defence state); originalDEF is what it returns to.
	/// </summary>
	public void setUnitDEF(int def)
	{
		currentDEF = def;
	}

	public int getUnitLEVEL()
	{
		return unitProperty.LEVEL;
	}

	public int getUnitSPEED()
	{
		return unitProperty.SPEED;
	}

	public int getUnitCRI()
	{
		return unitProperty.CRI;
	}

	public int getUnitCRIDmg()
	{
		return unitProperty.CRIDmg;
	}

	public int getUnitDODGE()
	{
		return unitProperty.DODGE;
	}

	public int getUnitDmgReduction()
	{
		return unitProperty.DmgReduction;
	}

	public int getUnitDmgReflection()
	{
		return unitProperty.DmgReflection;
	}

	#endregion

	#region States

	public void addPoisonState(Number dmgPerTurn, int turns)
	{
		_currentHealthState = SDConstants.HealthType.Poisoning;
		poisonDamagePerTurn = dmgPerTurn;
		poisonStateLastTimes = turns;
		refreshStateText();
	}

	public void addHpRegenState(Number hpPerTurn, int turns)
	{
		_currentHpAddState = SDConstants.HpAddType.AddHp;
		hpAddPerTurn = hpPerTurn;
		hpAddStateLastTimes = turns;
		refreshStateText();
	}

	public void addMpRegenState(int mpPerTurn, int turns)
	{
		_currentMpAddState = SDConstants.MpAddType.AddMp;
		mpAddPerTurn = mpPerTurn;
		mpAddStateLastTimes = turns;
		refreshStateText();
	}

	public void addStrState(Number str, int turns)
	{
		_currentRageState = SDConstants.RageType.Rage;
		strAdd = str;
		rageStateLastTimes = turns;
		refreshStateText();
	}

	public void addBlindState(int degree, int turns)
	{
		_currentBlindState = SDConstants.BlindType.Blind;
		blindDegree = degree;
		blindStateLastTimes = turns;
		refreshStateText();
	}

	/// <summary>
	/// Runs at the start of the unit's turn: HP regeneration (the HPRegenPerTurn stat and a regen
	/// state), MP regeneration and poison take effect, then every timed state loses a turn and ends
	/// at 0. Poison may kill the unit here.
	/// </summary>
	public void onTurnStart()
	{
		if (isDead)
		{
			return;
		}
		if (unitProperty.HPRegenPerTurn > Number.Zero)
		{
			_hpController.addHp(unitProperty.HPRegenPerTurn);
		}
		if (_currentHpAddState == SDConstants.HpAddType.AddHp)
		{
			_hpController.addHp(hpAddPerTurn);
			hpAddStateLastTimes--;
			if (hpAddStateLastTimes <= 0)
			{
				_currentHpAddState = SDConstants.HpAddType.None;
				hpAddPerTurn = Number.Zero;
			}
		}
		if (_currentMpAddState == SDConstants.MpAddType.AddMp)
		{
			_mpController.addMp(new Number(mpAddPerTurn));
			mpAddStateLastTimes--;
			if (mpAddStateLastTimes <= 0)
			{
				_currentMpAddState = SDConstants.MpAddType.None;
				mpAddPerTurn = 0;
			}
		}
		if (_currentHealthState == SDConstants.HealthType.Poisoning)
		{
			poisonStateLastTimes--;
			Number poison = poisonDamagePerTurn;
			if (poisonStateLastTimes <= 0)
			{
				_currentHealthState = SDConstants.HealthType.Normal;
				poisonDamagePerTurn = Number.Zero;
			}
			Debug.Log(name + " takes " + poison + " poison damage");
			_hpController.getExtraDamaged(poison, true);
			if (isDead)
			{
				return;
			}
		}
		if (_currentDefenseState != SDConstants.DefenseType.None)
		{
			defenseStateLastTimes--;
			if (defenseStateLastTimes <= 0)
			{
				_currentDefenseState = SDConstants.DefenseType.None;
				setUnitDEF(originalDEF);
				shieldSign.gameObject.SetActive(false);
			}
		}
		if (_currentBlindState == SDConstants.BlindType.Blind)
		{
			blindStateLastTimes--;
			if (blindStateLastTimes <= 0)
			{
				_currentBlindState = SDConstants.BlindType.None;
				blindDegree = 0;
			}
		}
		if (_currentRageState == SDConstants.RageType.Rage)
		{
			rageStateLastTimes--;
			if (rageStateLastTimes <= 0)
			{
				_currentRageState = SDConstants.RageType.None;
				strAdd = Number.Zero;
			}
		}
		refreshStateText();
	}

	public void clearStates()
	{
		_currentDefenseState = SDConstants.DefenseType.None;
		defenseStateLastTimes = 0;
		setUnitDEF(originalDEF);
		_currentBlindState = SDConstants.BlindType.None;
		blindDegree = 0;
		blindStateLastTimes = 0;
		_currentHealthState = SDConstants.HealthType.Normal;
		poisonDamagePerTurn = Number.Zero;
		poisonStateLastTimes = 0;
		_currentHpAddState = SDConstants.HpAddType.None;
		hpAddPerTurn = Number.Zero;
		hpAddStateLastTimes = 0;
		_currentMpAddState = SDConstants.MpAddType.None;
		mpAddPerTurn = 0;
		mpAddStateLastTimes = 0;
		_currentRageState = SDConstants.RageType.None;
		strAdd = Number.Zero;
		rageStateLastTimes = 0;
		isInvisibleToEnemy = false;
		shieldSign.gameObject.SetActive(false);
		refreshStateText();
	}

	public void refreshStateText()
	{
		string states = string.Empty;
		if (isDead)
		{
			states = "DEAD";
		}
		else
		{
			if (_currentDefenseState != SDConstants.DefenseType.None)
			{
				states += "DEF" + currentDEF + "(" + defenseStateLastTimes + ") ";
			}
			if (_currentBlindState == SDConstants.BlindType.Blind)
			{
				states += "BLIND(" + blindStateLastTimes + ") ";
			}
			if (_currentHealthState == SDConstants.HealthType.Poisoning)
			{
				states += "POISON" + poisonDamagePerTurn + "(" + poisonStateLastTimes + ") ";
			}
			if (_currentHpAddState == SDConstants.HpAddType.AddHp)
			{
				states += "HP+" + hpAddPerTurn + "(" + hpAddStateLastTimes + ") ";
			}
			if (_currentMpAddState == SDConstants.MpAddType.AddMp)
			{
				states += "MP+" + mpAddPerTurn + "(" + mpAddStateLastTimes + ") ";
			}
			if (_currentRageState == SDConstants.RageType.Rage)
			{
				states += "STR+" + strAdd + "(" + rageStateLastTimes + ") ";
			}
		}
		stateText.text = states.Trim();
	}

	#endregion

	#region Life

	/// <summary>
	/// Called by the HP controller at 0 HP: the unit drops its states and its target mark, plays
	/// its death and is reported to the battle manager.
	/// </summary>
	public void die()
	{
		if (isDead)
		{
			return;
		}
		isDead = true;
		clearStates();
		isOptionTarget = false;
		refreshTargetSign();
		unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_DIE, false);
		Debug.Log(name + " dies");
		battleManager.unitDied(this);
	}

	/// <summary>
	/// Brings a dead unit back with hp and reports it to the battle manager.
	/// </summary>
	public void revive(Number hp)
	{
		if (!isDead)
		{
			return;
		}
		isDead = false;
		_hpController.reviveHp(hp);
		unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_IDLE, true);
		refreshStateText();
		Debug.Log(name + " revives with " + _hpController.CurrentHp + " HP");
		battleManager.unitRevived(this);
	}

	#endregion

	#region Effects and Animation

	public void showShield()
	{
		shieldSign.gameObject.SetActive(true);
		refreshStateText();
	}

	public void refreshTargetSign()
	{
		targetSign.gameObject.SetActive(isOptionTarget);
	}

	/// <summary>
	/// Walks up to the target, stopping attackDistance short of it on this unit's side.
	/// </summary>
	public void playMoveTowardAnimation(Vector3 targetPos)
	{
		unit_character_model._currentCharacterModel.changeModelAnim(SDConstants.AnimName_WALK, true);
		float side = originalPosition.x < targetPos.x ? -attackDistance : attackDistance;
		transform.DOMove(new Vector3(targetPos.x + side, targetPos.y, targetPos.z), moveTime);
	}

	public void playMoveBackAnimation()
	{
		transform.DOMove(originalPosition, moveTime);
	}

	#endregion
}
