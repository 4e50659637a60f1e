/*
 * Base controller for a skill button and for running a skill in battle. Start finds the button,
 * hero controller and action panel controller, and derives the MP cost from hero level.
 * refreshBtnState dims and disables the button when a once-per-fight skill is spent, MP is short,
 * or Duel would leave too little HP. BtnTapped makes this the current skill, moves the active
 * sign, highlights valid targets and shows the skill details. StartSkill and IEWaitForEnd or
 * IEWaitForShortEnd bracket each run. They hide the action panel, then call EndSkill and clear
 * isProcessing, then restart the action bar with the level captured at start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SDBasicSkillController : MonoBehaviour
{
	#region Public Field

	public bool isActived;
	
	public bool isUsed;
	public bool useOnceTimePerFight;
    protected Button _btn;
    public int ConsumeMpPerTime;
	public int ConsumeMpPerLevel;

    protected SDHeroController _heroController;
	protected SDActionPanelController _apController;

	/// <summary>
	/// Set by subclasses when a run starts; cleared only in IEWaitForEnd or IEWaitForShortEnd, and
	/// while it is set StartSkill returns at once.
	/// </summary>
	public bool isProcessing;

    protected float moveTowardAndBackTime = 0.2f;
	protected float castLastTime = 0.5f;
	public float effectLastTime = 1f;

	protected float skillLastTime = 0.4f;

	protected float bulletLastTime = 0.4f;
	protected float endWaitTime = 0.1f;
	/// <summary>
	/// Never assigned here, so it stays 0 and IEWaitForShortEnd waits only the minimal
	/// WaitForSeconds(0).
	/// </summary>
	protected float shortEndWaitTime;
	protected float hitTime = 0.2f;

	public int currentActionLevel;

	public SDBattleUnit _autoBattleTarget;
	public string TargetTag = string.Empty;

	public int skillIndex;

	public Transform bullet;

    public bool isCausedCriDmg;

	public bool isSkillOnlyUseForSelf;

	public bool isRareKnight;

	#endregion

    #region Unity Method

	void Start() {

        _btn = GetComponent<Button> ();
        _heroController = GetComponentInParent<SDHeroController> ();
		_apController = GetComponentInParent<SDActionPanelController> ();
		if (_heroController) {
			// For example, ConsumeMpPerLevel 3 at hero level 10 gives 30. Without a hero
			// controller in the parents, the cost keeps its inspector value.
			ConsumeMpPerTime = ConsumeMpPerLevel * _heroController.LEVEL;
		}
    }

	public void initIcon ()
	{
		if (isRareKnight) {
			var img = GetComponent<Image>();
			// Takes the first 10 characters of the current sprite name and adds "_2" to load the
			// alternate icon, so the sprite name must be at least 10 characters long.
			string spriteName = img.sprite.name.Substring (0, 10) + "_2";
			img.sprite = Resources.Load<Sprite> ("Sprites/RTSkillIcon_assets/" + spriteName);
		}
	}
	public void setUnused ()
	{
		isUsed = false;
	}

	public void refreshBtnState() {
		
		// A spent once-per-fight skill returns here dimmed without an MP check. An unspent one is
		// re-enabled but can still be disabled by the MP check below.
		if (this.useOnceTimePerFight) {
			if (isUsed) {
				_btn.enabled = false;

				Color color = _btn.transform.GetComponent<Image> ().color;
				color.a = 0.5f;
				_btn.transform.GetComponent<Image> ().color = color;
				return;
			} else {
                _btn.enabled = true;

				Color color = _btn.transform.GetComponent<Image> ().color;
				color.a = 1f;
				_btn.transform.GetComponent<Image> ().color = color;
			}
		}

		if (_heroController) {
			Number currentMp_ = _apController._battleManager.currentActionUnit._mpController.CurrentMp;

			bool isMpLack = false;
			// The int cost is turned into a Number through its string form. DEBUG_NOT_CONSUME_MP
			// skips the MP test entirely.
			if (!PersistentSingleton<SDGameManager>.Instance.DEBUG_NOT_CONSUME_MP && new Number (string.Empty + ConsumeMpPerTime) > currentMp_) {
				isMpLack = true;
			}

			// Duel is also blocked at or below 10% of max HP; for example, with max HP 500, HP of
			// 50 or less blocks it.
			if (!isMpLack && this.skillIndex == (int)(RTBattleSkillManager.SkillType.Duel)) {
				var hpController = _apController._battleManager.currentActionUnit._hpController;
				if (hpController.CurrentHp <= hpController.MaxHp / 10f) {
					isMpLack = true;
				}
			}

			if (isMpLack) {
				_btn.enabled = false;

				Color color = _btn.transform.GetComponent<Image> ().color;
				color.a = 0.5f;
				_btn.transform.GetComponent<Image> ().color = color;
				return;
			} else {
				_btn.enabled = true;

				Color color = _btn.transform.GetComponent<Image> ().color;
				color.a = 1f;
				_btn.transform.GetComponent<Image> ().color = color;
			}
		}
    }


	public virtual void StartSkill (SDBattleUnit performer, SDBattleUnit target)
	{
		if (isProcessing) {
			return;
		}

		// Captured now and passed to startActionBar when the skill ends.
		this.currentActionLevel = PersistentSingleton<SDGameManager>.Instance.currentLevel;

        performer._apController.hideActionPanel();
		performer._apController._battleManager.isWaitingPlayerAction = false;

	}


	public virtual void EndSkill ()
	{

		// Hero skills do nothing on end; other skills hide the enemy action panel if one was
		// found.
		if (_heroController) {

		} else {

            if (_apController) {
                _apController.hideEnemyActionPanel();
            }
		}
	}

	public IEnumerator IEWaitForEnd (SDBattleUnit performer)
	{
		// EndSkill runs before the wait, so the enemy action panel hides right away. isUsed is
		// left as it is, so the once-per-fight lock holds until setUnused.
		this.EndSkill ();
		yield return new WaitForSeconds (endWaitTime);
		isProcessing = false;
		performer._apController._battleManager.startActionBar (this.currentActionLevel);
	}

	public IEnumerator IEWaitForShortEnd (SDBattleUnit performer)
	{
		this.EndSkill ();
		yield return new WaitForSeconds (this.shortEndWaitTime);
		isProcessing = false;
		performer._apController._battleManager.startActionBar (this.currentActionLevel);
	}

    #endregion

	#region Button Event
	public void DeactiveBtn ()
	{
		isActived = false;
	}

	public void BtnTapped ()
	{
        if (PersistentSingleton<SDGameManager>.Instance.isUsingPotion) {
            return;
        }

		// All buttons are deactivated first; the rest runs only if this skill's isActived is still
		// false afterwards.
		this._apController.DeactiveAllBtn ();
		if (!isActived) {
			isActived = true;

			this._apController._currentSkill = this;
			_apController.activeSign.gameObject.SetActive (true);
			_apController.activeSign.position = this.transform.position;


            // Revive is recognized by the GameObject name. Self-only skills clear isOptionTarget
            // on every hero and set it only on the current action unit.
            if (this.name.Contains("Revive")) {
                _apController._battleManager.showKnightSkillTarget (true);
            } else if (this.isSkillOnlyUseForSelf) {

				for (int i = 0; i < _apController._battleManager.allHeroUnits.Count; i++) {
					_apController._battleManager.allHeroUnits [i].isOptionTarget = false;
				}

				_apController._battleManager.currentActionUnit.isOptionTarget = true;
				_apController._battleManager.showKnightSkillTargetSelf ();
            } else {
                _apController._battleManager.showKnightSkillTarget (false);            
            }

            // show skill detail panel
			_apController._battleManager.showSkillDetail (this.skillIndex, this.ConsumeMpPerTime);


		}
	}

    #endregion

    #region Util Method

	/// <summary>
	/// Unlike refreshBtnState, this ignores DEBUG_NOT_CONSUME_MP and the Duel HP rule. The final
	/// test decides the result, so a cost of 30 with 30 MP counts as available.
	/// </summary>
	public virtual bool isSkillAvailable ()
	{
		bool isAvailable = false;

		if (useOnceTimePerFight) {
			if (isUsed)
				isAvailable = false;
			else
				isAvailable = true;
		}

			Number currentMp_ = _apController._battleManager.currentActionUnit._mpController.CurrentMp;
			
		// A spent use-once skill or too little MP makes the skill unavailable.
		if (new Number (string.Empty + ConsumeMpPerTime) > currentMp_ || (useOnceTimePerFight && isUsed)) {
				isAvailable = false;
			} else {
				isAvailable = true;
			}

		return isAvailable;
	}
        
	public virtual bool isSkillMeetConditionToAutoRelease ()
	{
		return true;
	}

	/// <summary>
	/// The float Random.Range includes both ends, so prob 0 or less never passes and prob above 1
	/// always passes.
	/// </summary>
	public bool ifMeetProbability (float prob)
	{
		bool passed = false;
		if (Random.Range (0f, 1f) < prob) {
			passed = true;
		}
		return passed;
	}
	#endregion
}
