/*
 * Builds and runs the battle skill bar. initActionPanel creates one skill prefab per skill name at
 * the matching slot, then collects their controllers. Awake must cache the transform before that
 * happens. Each turn, showActionPanel moves the panel into place and refreshes the selection. Only
 * hero turns make the panel visible and press the default skill; on enemy turns a skill is picked
 * automatically. The hide methods fade the panel out and move it to the battle manager's hide
 * position.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;

public class SDActionPanelController : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake; initActionPanel and the show and hide methods rely on it being set.
    /// </summary>
    private Transform actionPanel;
    public Transform activeSign;//目前轮到的角色对技能按钮的指示

    public SDBasicSkillController _currentSkill;
    public SDBasicSkillController _defalutSkill;

    public SDBasicSkillController[] skillGroups;

    public SDBattleManager _battleManager;

    public Transform[] skillPos;
    public Transform[] allSkillsPrefab;

    /// <summary>
    /// Fade duration in seconds, also used as the delay before the panel is moved away.
    /// </summary>
    private float showAndHideTime = 0.01f;

    //通过传来的技能字符串重新初始化技能栏
    public void initActionPanel(List<string> skills, int heroId)
    {
        // Assumes skillPos has at least as many slots as there are skills; slot i positions skill
        // i.
        for (int i = 0; i < skills.Count; i++)
        {
            addSkill(skills[i], skillPos[i], heroId);
        }
        // Collected after instantiation, so the array follows child order;
        // chooseASkillFromSkillGroup uses entry 0 as its fallback.
        skillGroups = actionPanel.GetComponentsInChildren<SDBasicSkillController>();
        _battleManager = GetComponentInParent<SDBattleManager>();
    }

    private void Awake()
    {

        actionPanel = this.transform;
    }

    /// <summary>
    /// The panel is placed first and kept transparent and non-interactive. Only on a hero turn does
    /// it fade in and select the default skill, so on enemy turns it stays invisible while
    /// refreshSKillsState still picks their skill.
    /// </summary>
    public void showActionPanel()
    {
        actionPanel.position = _battleManager.actionPanelPos.position;
        actionPanel.GetComponent<CanvasGroup>().alpha = 0.0f;
        actionPanel.GetComponent<CanvasGroup>().interactable = false;
        refreshSKillsState();
        if (_battleManager.currentActionUnitTag == SDConstants.HERO_TAG)
        {
            actionPanel.GetComponent<CanvasGroup>().DOFade(1f, showAndHideTime);
            actionPanel.GetComponent<CanvasGroup>().interactable = true;
            _defalutSkill.BtnTapped();
        }
    }

    public void hideActionPanel()
    {
        if (actionPanel == null)
        {
            return;
        }
        _battleManager.hideSkillDetail();

        // Both branches fade out over showAndHideTime; the manual branch first forces full alpha
        // so the fade starts from fully visible.
        if (PersistentSingleton<SDDataManager>.Instance.settingData.isAutoBattle)
        {
            actionPanel.GetComponent<CanvasGroup>().DOFade(0f, showAndHideTime);
            actionPanel.GetComponent<CanvasGroup>().interactable = false;
            StartCoroutine(IEHideActionPanel());
        }
        else
        {
            actionPanel.GetComponent<CanvasGroup>().alpha = 1.0f;
            actionPanel.GetComponent<CanvasGroup>().DOFade(0f, showAndHideTime);
            actionPanel.GetComponent<CanvasGroup>().interactable = false;
            StartCoroutine(IEHideActionPanel());
        }
    }

    /// <summary>
    /// Hides at once, with no fade and no delayed move.
    /// </summary>
    public void hideEnemyActionPanel()
    {
        actionPanel.GetComponent<CanvasGroup>().alpha = 0.0f;
        actionPanel.GetComponent<CanvasGroup>().interactable = false;
        actionPanel.position = _battleManager.actionPanelHidePos.position;
    }

    /// <summary>
    /// Waits out the fade before moving the panel to actionPanelHidePos, so the move does not cut
    /// the fade short.
    /// </summary>
    public IEnumerator IEHideActionPanel()
    {
        yield return new WaitForSeconds(showAndHideTime);
        actionPanel.position = _battleManager.actionPanelHidePos.position;
    }

    public void refreshSKillsState()
    {
        activeSign.gameObject.SetActive(false);
        // On an enemy turn the auto-chosen skill also becomes the default, so the next line keeps
        // it. On a hero turn the current skill is reset to the stored default.
        if (_battleManager.currentActionUnitTag == SDConstants.ENERMY_TAG)
        {
            if (skillGroups != null)
                chooseASkillFromSkillGroup();
            _defalutSkill = _currentSkill;
        }
        _currentSkill = _defalutSkill;

        _battleManager.showKnightSkillTarget(false);
        // Tells every skill button under this object to redraw its state after the selection
        // changes.
        BroadcastMessage("refreshBtnState");
    }

    public void DeactiveAllBtn()
    {
        BroadcastMessage("DeactiveBtn");
    }
    /// <summary>
    /// Entry 0 is the fallback; the scan starts at 1 and takes the first skill that is available
    /// and meets its auto-release condition. For example, with [Slash, Heal, Shield], Heal
    /// unavailable and Shield ready, Shield is chosen; if none qualify, Slash stays.
    /// </summary>
    public void chooseASkillFromSkillGroup()
    {
        _currentSkill = skillGroups[0];
        for (int i = 1; i < skillGroups.Length; i++)
        {
            SDBasicSkillController skill = skillGroups[i];
            if (skill.isSkillAvailable() && skill.isSkillMeetConditionToAutoRelease())
            {
                _currentSkill = skill;
                return;
            }
        }
    }

    public void addSkill(string skill, Transform trans, int heroId)
    {
        // Skill names map to indexes 0 to 26 of allSkillsPrefab; an unrecognised name keeps index
        // 0.
        int index = 0;
        if (skill == "Taunt")
        {
            index = 0;
        }
        else if (skill == "Block")
        {
            index = 1;
        }
        else if (skill == "Slash")
        {
            index = 2;
        }
        else if (skill == "Fireball")
        {
            index = 3;
        }
        else if (skill == "Storm")
        {
            index = 4;
        }
        else if (skill == "EnergyBlast")
        {
            index = 5;
        }
        else if (skill == "Heal")
        {
            index = 6;
        }
        else if (skill == "Purify")
        {
            index = 7;
        }
        else if (skill == "GroupHeal")
        {
            index = 8;
        }
        else if (skill == "AOEArrow")
        {
            index = 9;
        }
        else if (skill == "Shoot")
        {
            index = 10;
        }
        else if (skill == "FireArrow")
        {
            index = 11;
        }
        else if (skill == "Bless")
        {
            index = 12;
        }
        else if (skill == "Shield")
        {
            index = 13;
        }
        else if (skill == "Punish")
        {
            index = 14;
        }
        else if (skill == "Sneak")
        {
            index = 15;
        }
        else if (skill == "Hide")
        {
            index = 16;
        }
        else if (skill == "Poison")
        {
            index = 17;
        }
        else if (skill == "Drunk")
        {
            index = 18;
        }
        else if (skill == "Duel")
        {
            index = 19;
        }
        else if (skill == "Bullshit")
        {
            index = 20;
        }
        else if (skill == "Protect")
        {
            index = 21;
        }
        else if (skill == "Cure")
        {
            index = 22;
        }
        else if (skill == "Sleep")
        {
            index = 23;
        }
        else if (skill == "HeavenSword")
        {
            index = 24;
        }
        else if (skill == "Immortality")
        {
            index = 25;
        }
        else if (skill == "Revive")
        {
            index = 26;
        }
        
        Transform skillTrans = Instantiate(allSkillsPrefab[index]);
        // Assigning parent keeps the world transform, so scale and local position are reset right
        // after to match the slot.
        skillTrans.parent = actionPanel;

        skillTrans.localScale = Vector3.one;
        skillTrans.localPosition = trans.localPosition;
        SDBasicSkillController controller = skillTrans.GetComponent<SDBasicSkillController>();
        if (heroId >= 10000001 && heroId <= 10000005)//稀有英雄
        {
            controller.isRareKnight = true;
        }
        // isRareKnight is set before initIcon, so the icon setup sees the flag.
        controller.initIcon();

    }
}
